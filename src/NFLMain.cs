using System.Collections;
using UnityEngine;

/// <summary>
/// The game's main object, kept across scenes: version checks, and the move to the menu with the
/// player's lobby state once the game server has accepted the login.
/// </summary>
public class NFLMain : MonoBehaviour
{
    public static NFLMain ins;

    public bool IsUpdateResVersionFromLogin;

    private void Awake()
    {
        ins = this;
        DontDestroyOnLoad(gameObject);
        EventClass.AddListener(SToCEventCode.MsgAns_Login, _receiveLogin);
        EventClass.AddListener(SToCEventCode.StoC_BattleStart, _receiveBattleStart);
        EventClass.AddListener(SToCEventCode.OfficerInfoChg, _receiveOfficerInfoChg);
        EventClass.AddListener(SToCEventCode.StoC_PlayerBattleInfo, ReceiveDataHandler.ReceivePlayerBattleInfo);
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.MsgAns_Login, _receiveLogin);
        EventClass.RemoveListener(SToCEventCode.StoC_BattleStart, _receiveBattleStart);
        EventClass.RemoveListener(SToCEventCode.OfficerInfoChg, _receiveOfficerInfoChg);
        EventClass.RemoveListener(SToCEventCode.StoC_PlayerBattleInfo, ReceiveDataHandler.ReceivePlayerBattleInfo);
    }

    /// <summary>The server formed the battle: its data is kept and the battle's scene loads.</summary>
    private void _receiveBattleStart(SessionData sd)
    {
        Wars_Values.CombatData = sd.getData<MsgClass.Ans_BattleStart>();
        ReceiveDataHandler.SetBattleStart(Wars_Values.CombatData);
        Wars_Values.isInMap = false;
        Wars_Values.currentMapType = BattleMapType.Ship;
        ChangeScenePanel.ChangeScene("BattleMap01");
    }

    /// <summary>
    /// Keeps the player's officers, items, tickets and silver as the server reports them, before the
    /// answer of the request that changed them arrives.
    /// </summary>
    private void _receiveOfficerInfoChg(SessionData sd)
    {
        MsgClass.Ans_OfficerInfoChg msg = sd.getData<MsgClass.Ans_OfficerInfoChg>();
        PlayerData p = Wars_Values.p_data;
        foreach (MsgClass.OfficerInfo o in msg.officers)
        {
            p.OfficerDic[o.dataID] = o.ToOfficerInfo();
        }
        foreach (int id in msg.removedIDs)
        {
            p.OfficerDic.Remove(id);
        }
        foreach (MsgClass.GoodsInfo item in msg.items)
        {
            p.ItemDic[item.goodsID] = item.goodsNum;
        }
        foreach (MsgClass.PlayerDrawInfo draw in msg.drawInfos)
        {
            p.DrawInfoDic[draw.drawType] = draw;
        }
        p.p_moneyN = msg.moneyN;
    }

    private void _receiveLogin(SessionData sd)
    {
        MsgClass.Ans_Login msg = sd.getData<MsgClass.Ans_Login>();
        PlayerData p = Wars_Values.p_data;
        // The player's level, not one reached now: no unlock notice; the tutorial check below resumes
        // by the stored progress.
        p.p_level = msg.level;
        p.p_moneyG = msg.moneyG;
        p.p_moneyN = msg.moneyN;
        p.p_Medal = msg.medal;
        p.lastWinTime = msg.lastWinTime;
        p.dockSelected = msg.dockSelected;
        p.ChatBanTimeStamp = msg.chatBanTimeStamp;
        p.p_ships.Clear();
        foreach (MsgClass.ShipInfo ship in msg.ships ?? new System.Collections.Generic.List<MsgClass.ShipInfo>())
        {
            PlayerData.PLAYERSHIP s = new PlayerData.PLAYERSHIP { shipClass = ship.shipClass, displacement = ship.displacement, shipInfo = ship };
            s.armor.beltArmorF = ship.beltArmorF;
            s.armor.beltArmorM = ship.beltArmorM;
            s.armor.beltArmorR = ship.beltArmorR;
            s.armor.deckArmorF = ship.deckArmorF;
            s.armor.deckArmorM = ship.deckArmorM;
            s.armor.deckArmorR = ship.deckArmorR;
            p.p_ships.Add(s);
        }
        p.CheckGuide();
        MessageBox.GotoNext(MessageBoxType.Login);
        // Below 2 (where the menu tutorial's progress starts) the battle tutorial is not done yet: a
        // new player plays it before the lobby.
        ChangeScenePanel.ChangeScene(msg.progress < 2 ? "Tutorial" : "Menu");
    }

    /// <summary>
    /// The web service reports a newer game version: the player is told to update.
    /// </summary>
    public IEnumerator CheckGameVersion(bool isFromLoginError, bool isForce, bool isSilent, int errorCode)
    {
        yield return null;
        MessageBox.Show(new MessageBoxInfo { contentStrId = 12 });
    }

    /// <summary>
    /// The web service reports that the game's resources are out of date.
    /// </summary>
    public void LoginWebErrorResVersionError()
    {
        MessageBox.Show(new MessageBoxInfo { contentStrId = 13 });
    }
}
