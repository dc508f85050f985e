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
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.MsgAns_Login, _receiveLogin);
        EventClass.RemoveListener(SToCEventCode.StoC_BattleStart, _receiveBattleStart);
    }

    /// <summary>The server formed the battle: its data is kept and the battle's scene loads.</summary>
    private void _receiveBattleStart(SessionData sd)
    {
        Wars_Values.CombatData = sd.getData<MsgClass.Ans_BattleStart>();
        Wars_Values.isInMap = false;
        Wars_Values.currentMapType = BattleMapType.Ship;
        ChangeScenePanel.ChangeScene("BattleMap01");
    }

    private void _receiveLogin(SessionData sd)
    {
        MsgClass.Ans_Login msg = sd.getData<MsgClass.Ans_Login>();
        PlayerData p = Wars_Values.p_data;
        p.SetLevel(msg.level);
        p.p_moneyG = msg.moneyG;
        p.p_moneyN = msg.moneyN;
        p.lastWinTime = msg.lastWinTime;
        p.dockSelected = msg.dockSelected;
        p.ChatBanTimeStamp = msg.chatBanTimeStamp;
        p.p_ships.Clear();
        foreach (MsgClass.ShipInfo ship in msg.ships ?? new System.Collections.Generic.List<MsgClass.ShipInfo>())
        {
            PlayerData.PLAYERSHIP s = new PlayerData.PLAYERSHIP { shipClass = ship.shipClass, displacement = ship.displacement };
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
        ChangeScenePanel.ChangeScene("Menu");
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
