/*
 * Shows the battle mode choice screen. On becoming visible it refreshes the gold and silver labels
 * from Wars_Values.p_data and decides whether the FirstReward marker is shown. Its buttons return
 * to MainMenuPanel, open BattleStartPanel set to mission or PVP mode, or open GameStorePanel's
 * quick gold purchase. Button handlers are attached in Start and cleared in OnDestroy. Each mode
 * button first scans the WarsBattle config for at least one entry of the chosen GameType, and
 * shows a message box instead when there is none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

public class BattleModeSelectPanel : BaseUIClass
{
    public class BattleMapInfo
    {
        public BattleMode type;

        public int missionIdOrPvpBattleType;

        public string name = string.Empty;

        public string desc = string.Empty;

        public string iconPath = string.Empty;

        public int nationID ;

        public bool isFromGather;

    }

    public GameObject m_ReturnBtn;
    public GameObject m_MissionBtn;
    public GameObject m_PvpBtn;
    public Text m_GoldValue;
    public Text m_SilverValue;
    public GameObject FirstReward;

    public GameObject m_FastGoldBtn;
    public GameObject m_FastSilverBtn;

    void Start() {
        AddDelegate();
    }

    private void AddDelegate()
    {
        // The return button uses onClickNoSound because OnClickReturnBtn plays its own Click2
        // sound through SourceManager3.
        UGUIListener.Get(m_ReturnBtn).onClickNoSound = OnClickReturnBtn;

        // The mission and PVP handlers are added with +=, while the other buttons replace any
        // existing handler with =; RemoveDelegate sets all five to null either way.
        UGUIListener.Get(m_MissionBtn).onClick += OnClickMissionBtn;
        UGUIListener.Get(m_PvpBtn).onClick += OnClickPvpBtn;

        UGUIListener.Get(m_FastGoldBtn).onClick = OnClickFastGoldBtn;
        UGUIListener.Get(m_FastSilverBtn).onClick = OnClickFastSilverBtn;
    }

    private void RemoveDelegate()
    {
        UGUIListener.Get(m_ReturnBtn).onClickNoSound = null;

        UGUIListener.Get(m_MissionBtn).onClick = null;
        UGUIListener.Get(m_PvpBtn).onClick = null;

        UGUIListener.Get(m_FastGoldBtn).onClick = null;
        UGUIListener.Get(m_FastSilverBtn).onClick = null;
    }

    private void OnDestroy()
    {
        RemoveDelegate();
    }

    /// <summary>
    /// Showing activates the object before calling Init and SetFirstRewardObjVisible, so the labels
    /// and the marker are refreshed on every open rather than once; hiding only deactivates the
    /// object.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        if(isVisible)
        {
            gameObject.SetActive(true);
            Init();
            SetFirstRewardObjVisible();

        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Init()
    {
        m_GoldValue.text = Wars_Values.p_data.p_moneyG.ToString();
        m_SilverValue.text = Wars_Values.p_data.p_moneyN.ToString();
    }



    /// <summary>
    /// The marker is shown only at player level 7 or above, and then only if there is no recorded
    /// win (lastWinTime 0 or less) or the last win fell on a different calendar day from the server
    /// time. For example, level 10 with a win yesterday shows it, while level 6 never does.
    /// </summary>
    private void SetFirstRewardObjVisible()
    {
        bool isShow = false;
        if (Wars_Values.p_data.p_level >= 7)
        {
            if (Wars_Values.p_data.lastWinTime <= 0)
            {
                // The logged isShow is still false, because it is printed before being set.
                Debug.Log("Wars_Values.p_data.lastWinTime=" + Wars_Values.p_data.lastWinTime + "isShow:" + isShow);
                isShow = true;
            }
            else
            {
                DateTime last = GamePlayUtility.UnixTimeStampToSpecificDateTime(Wars_Values.p_data.lastWinTime);
                DateTime serverTime = GamePlayUtility.UnixTimeStampToSpecificDateTime(TimeSystem.Instance.GetServerTime());
                // The calendar dates are compared, so only a win on the same day hides the hint.
                if (last.Date == serverTime.Date)
                {
                    isShow = false;
                }
                else
                {
                    isShow = true;
                }
            }
        }
        if (isShow)
        {
            FirstReward.SetActive(true);
        }
        else
        {
            FirstReward.SetActive(false);
        }
    }

    /// <summary>
    /// Hides this panel and shows MainMenuPanel; the sound plays only when the SourceManager3
    /// instance exists.
    /// </summary>
    void OnClickReturnBtn(GameObject obj)
    {
        SetVisible(false);
        UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").SetVisible(true);

        if (SourceManager3.ins != null)
        {
            SourceManager3.ins.Play2DSound("Click2");
        }

    }
    /// <summary>
    /// The loop stops at the first WarsBattle entry whose GameType is Mission. If the dictionary is
    /// empty or has no such entry, the panel stays open and message box string 2156 is shown.
    /// </summary>
    void OnClickMissionBtn(GameObject obj)
    {
        var wbAllCfg = CfgMgr.Instance.GetUniqueDic<NFLCfg.WarsBattleCfg>(NFLCfg.CfgType.WarsBattle);
        bool isHave = false;
        foreach (var wb in wbAllCfg)
        {
            if (wb.Value.GameType == BattleMode.Mission)
            {
                isHave = true;
                break;
            }
        }
        if (isHave)
        {
            SetVisible(false);

            GameAnalysticsHandler._ins.SetEventBattleModeSelect(GameAnalysticsHandler.BattleModeEnum.Mission);

            // The mode is handed to BattleStartPanel before that panel is made visible.
            UIManager.ins.GetCompByName<BattleStartPanel>("BattleStartPanel").SetWhichBattle(BattleMode.Mission);
            UIManager.ins.SetUIVisible<BattleStartPanel>("BattleStartPanel",true);
        }
        else
        {
            MessageBox.Show(new MessageBoxInfo { contentStrId=2156 });
        }
    }
    /// <summary>
    /// Follows the same flow as OnClickMissionBtn, but checks for PVP entries and reports
    /// BattleModeEnum.PVP to analytics.
    /// </summary>
    void OnClickPvpBtn(GameObject obj)
    {
        var wbAllCfg = CfgMgr.Instance.GetUniqueDic<NFLCfg.WarsBattleCfg>(NFLCfg.CfgType.WarsBattle);
        bool isHave = false;
        foreach (var wb in wbAllCfg)
        {
            if (wb.Value.GameType == BattleMode.PVP)
            {
                isHave = true;
                break;
            }
        }
        if (isHave)
        {
            SetVisible(false);

            GameAnalysticsHandler._ins.SetEventBattleModeSelect(GameAnalysticsHandler.BattleModeEnum.PVP);

            UIManager.ins.GetCompByName<BattleStartPanel>("BattleStartPanel").SetWhichBattle(BattleMode.PVP);
            UIManager.ins.SetUIVisible<BattleStartPanel>("BattleStartPanel", true);
        }
        else
        {
            MessageBox.Show(new MessageBoxInfo { contentStrId = 2156 });
        }
    }

    void OnClickFastGoldBtn(GameObject obj)
    {
        UIManager.ins.GetCompByName<GameStorePanel>("GameStorePanel").FastBuyGold(this, false);
    }

    void OnClickFastSilverBtn(GameObject obj)
    {

    }
}
