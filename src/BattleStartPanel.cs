/*
 * Lets the player start matchmaking for one battle of a chosen mode. SetWhichBattle stores the
 * mode and picks a battle id from the battle table; the start button sends that id, and the
 * server's answers drive the rest: an enter answer opens the wait countdown with the predicted
 * time and the waiting count, a leave answer closes the leave message box and shows this panel
 * again.
 */
using System.Collections.Generic;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the battles of the chosen mode and starts matchmaking for the selected one; the server's
/// answers show and close the matchmaking wait panel.
/// </summary>
public class BattleStartPanel : BaseUIClass
{
    public Text m_BattleNameText;
    public GameObject m_StartBtn;
    public GameObject m_ReturnBtn;

    private BattleMode m_Mode;
    private int m_BattleID;

    public string CurSelectBattleName { get; private set; }

    private void Awake()
    {
        UGUIListener.Get(m_StartBtn).onClick = OnClickStartBtn;
        UGUIListener.Get(m_ReturnBtn).onClick = OnClickReturnBtn;
        EventClass.AddListener(SToCEventCode.StoC_EnterBattle, _receiveEnterBattle);
        EventClass.AddListener(SToCEventCode.StoC_LeaveBattle, _receiveLeaveBattle);
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.StoC_EnterBattle, _receiveEnterBattle);
        EventClass.RemoveListener(SToCEventCode.StoC_LeaveBattle, _receiveLeaveBattle);
    }

    /// <summary>
    /// Selects the first battle of the mode in the battle table.
    /// </summary>
    public void SetWhichBattle(BattleMode mode)
    {
        m_Mode = mode;
        // Takes the first matching entry in the dictionary's enumeration; with no match,
        // m_BattleID and the shown name keep their earlier values (0 and null before any match).
        foreach (KeyValuePair<int, WarsBattleCfg> pair in CfgMgr.Instance.GetUniqueDic<WarsBattleCfg>(CfgType.WarsBattle))
        {
            if (pair.Value.GameType == mode)
            {
                m_BattleID = pair.Key;
                CurSelectBattleName = pair.Value.Name;
                m_BattleNameText.text = CurSelectBattleName;
                return;
            }
        }
    }

    private void OnClickStartBtn(GameObject go)
    {
        // Sends only the request; nothing on screen changes until the enter answer arrives.
        NetManager.Send(new MsgClass.Req_EnterBattle { battleID = m_BattleID }, CToSEventCode.CToS_EnterBattle, null);
    }

    private void OnClickReturnBtn(GameObject go)
    {
        UIManager.ins.SetUIVisible<BattleModeSelectPanel>("BattleModeSelectPanel", true);
    }

    private void _receiveEnterBattle(SessionData sd)
    {
        MsgClass.Ans_EnterBattle msg = sd.getData<MsgClass.Ans_EnterBattle>();
        UIManager.ins.SetUIVisible<CountDownTimePanel>("CountDownTimePanel", true);
        UIManager.ins.GetCompByName<CountDownTimePanel>("CountDownTimePanel").Show(msg.predictWaitTime, msg.waitPlayersCount);
    }

    private void _receiveLeaveBattle(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.LeaveBattle);
        UIManager.ins.SetUIVisible<BattleStartPanel>("BattleStartPanel", true);
    }
}
