/*
 * Shows one officer slot of a ship panel and turns its clicks into officer requests.
 * SetOfficerInfo fills the level text, experience bar, proficiency bar, property rows and first
 * skill from a WarsOfficerInfo and config lookups, or falls back to Init when there is no officer.
 * _serverID holds the seated officer's ID and decides what clicks do: an empty slot opens the
 * officer inventory, and a filled one shows change, remove and detail buttons. Picking an officer
 * in the inventory comes back through _aboardCallback, which sends a board request carrying the
 * selected dock and _slotID. Awake registers the break-level listener and click handlers, and
 * OnDestroy removes both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

/// <summary>
/// 艦隊屬性面板單一格
/// </summary>
public class OfficerSlotPanel : MonoBehaviour
{
    #region --MESSAGE ID--
    /// <summary>
    /// Keys into Wars_Values.stringsDic for localized labels; LvMsg, SkillfulMsg, RemoveMsg,
    /// ChangeMsg and SkillMsg are the ones read in this class.
    /// </summary>
    public const int JobOffset           = 2032;
    public const int PropertyOffset      = 2070;
    public const int LvMsg               = 2102;
    public const int NationErrorMsg      = 2110;
    public const int SkillfulMsg         = 2137;
    public const int RemoveMsg           = 2253;
    public const int ChangeMsg           = 2254;
    public const int SkillMsg            = 2255;
    #endregion
    #region --UI組件變數--
    public Text LvText              = null;
    public Text SkillfulText        = null;
    public List<Text> PropertyTextList = null;
    public Text ExpValue            = null;
    public Text SkillfulValue       = null;
    public Text SkillText           = null;
    public Text RemoveOfficerText   = null;
    public Text ChangeOfficerText   = null;
    public GameObject InfoBoard     = null;
    public GameObject ExpBar        = null;
    /// <summary>
    /// Width of the experience bar when full; _setExp sets the bar's sizeDelta.x to a share of it
    /// and never past it.
    /// </summary>
    public float EBarLength         = 193.0f;
    public GameObject SkillfulBar   = null;
    /// <summary>
    /// Width of the proficiency bar at a value of 100; _setSkillful scales sizeDelta.x against it.
    /// </summary>
    public float SKBarLength        = 193.0f;
    public GameObject RemoveOfficer = null;
    public GameObject ChangeOfficer = null;
    public GameObject GoDetail      = null;
    public AttachmentIcon SkillIcon      = null;
    public OfficerIcon HalfBodyPic       = null;
    #endregion
    #region --獨有變數--
    /// <summary>
    /// Set by SetOfficerInfo, sent as setsID when boarding an officer, and reused when the slot
    /// redraws after a break-level answer.
    /// </summary>
    private int _slotID;
    /// <summary>
    /// 配置武官ID,沒有配置的話為-1
    /// </summary>
    private int _serverID   = -1;
    #endregion

    /// <summary>
    /// Returns the slot to its empty state: _serverID -1 lets slot and icon clicks open the
    /// inventory, and the buttons and info board are hidden. The slot object itself stays active
    /// and text is not cleared.
    /// </summary>
    public void Init()
    {
        _serverID       = -1;
        ChangeOfficer.SetActive(false);
        RemoveOfficer.SetActive(false);
        GoDetail.SetActive(false);
        InfoBoard.SetActive(false);
    }

    /// <summary>
    /// Data counts as an officer only when non-null with ID &gt; 0; otherwise the portrait still
    /// gets the data and Init empties the slot. The three buttons show only when the officer's
    /// ServerID is non-negative.
    /// </summary>
    public void SetOfficerInfo(int slotID, WarsOfficerInfo data)
    {
        _slotID     = slotID;
        this.gameObject.SetActive(true);
        if (data != null && data.ID > 0)
        {
            _serverID = data.ServerID;
            InfoBoard.SetActive(true);
            HalfBodyPic.SetItem(data);
            // The level cap is LvBreak[NowLvBreak], so NowLvBreak must be a valid index; the same
            // cap feeds the level, experience and property rows.
            _setLevel(data.Lv, data.LvBreak[data.NowLvBreak]);
            _setExp(data.Lv, data.LvBreak[data.NowLvBreak], data.Exp);
            _setSkillful(data.Skillful);
            _setPropertyText(data.PropertyID, data.Property, data.GrowUpRate, 
                             data.Lv, data.LvBreak[data.NowLvBreak]);
            _setSkill(data.SkillID);
            ChangeOfficer.SetActive(_serverID >= 0);
            RemoveOfficer.SetActive(_serverID >= 0);
            GoDetail.SetActive(_serverID >= 0);
        }
        else
        {
            HalfBodyPic.SetItem(data);
            Init();
        }
    }

    /// <summary>
    /// Example: lv 30 with cap 30 gives "label:
    /// &lt;color=yellow&gt;30&lt;/color&gt;&lt;color=white&gt;/30&lt;/color&gt;"; below the cap the
    /// whole "lv/cap" is white. A missing label key leaves msg null, which concatenates as empty.
    /// </summary>
    private void _setLevel(int lv, int lvLimit)
    {
        string msg = string.Empty;
        Wars_Values.stringsDic.TryGetValue(LvMsg, out msg);
        if (lv < lvLimit)
        {
            LvText.text = msg + ": <color=white>" + lv.ToString() + "/" + lvLimit.ToString() + "</color>";
        }
        else
        {
            LvText.text = msg + ": <color=yellow>" + lv.ToString() + "</color><color=white>/" + lvLimit.ToString() + "</color>";
        }
    }
    /// <summary>
    /// At the cap the bar shows the previous grade's requirement as full: lv 30 of 30 looks up
    /// grade 29 and exp -1 becomes that grade's OfficerExp, so the text reads "X/X". Level 1 at cap
    /// 1 stays on grade 1. Below the cap the current level's grade gives the requirement.
    /// </summary>
    private void _setExp(int lv, int lvLimit, int exp)
    {
        if (lvLimit == lv)
        {
            lv    -= 1;
            exp    = -1;
            if (lv == 0)
            {
                lv = 1;
            }
        }
        var gradeData = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsGradeCfg>(CfgType.WarsGrade, lv);
        var barRect   = (RectTransform)ExpBar.transform;
        // With no grade row for the level, the bar is emptied and the text reads "0/0".
        if (gradeData == null)
        {
            barRect.sizeDelta = new Vector2(0.0f, barRect.sizeDelta.y);
            ExpValue.text = "0/0";
            return;
        }

        if (exp == -1)
        {
            exp = gradeData.OfficerExp;
        }

        // An OfficerExp of 0 is divided as 1. Example: width 193, exp 50, OfficerExp 200 gives
        // 48.25; the next line caps the width at EBarLength.
        float length  = EBarLength * exp / (gradeData.OfficerExp == 0 ? 1 : gradeData.OfficerExp);
        barRect.sizeDelta = new Vector2(length > EBarLength ? EBarLength : length, barRect.sizeDelta.y);
        ExpValue.text = exp.ToString() + "/" + gradeData.OfficerExp.ToString();
    }
    /// <summary>
    /// Proficiency is on a fixed 0–100 scale; a negative value shows an empty bar and "0/100".
    /// Example: 40 with width 193 gives 77.2.
    /// </summary>
    private void _setSkillful(int skillful)
    {
        var barRect   = (RectTransform)SkillfulBar.transform;
        if (skillful < 0)
        {
            barRect.sizeDelta = new Vector2(0.0f, barRect.sizeDelta.y);
            SkillfulValue.text = "0/100";
            return;
        }

        float length  = SKBarLength * skillful / 100.0f;
        barRect.sizeDelta = new Vector2(length, barRect.sizeDelta.y);
        SkillfulValue.text = skillful.ToString() + "/100";
    }
    private void _setPropertyText(List<int> prop, List<float> value, List<float> growUpRate, int lv, int lvLimit)
    {
        // A count mismatch is only logged and does not stop the method; rows are filled by
        // position in prop.
        if (prop.Count != value.Count || prop.Count != growUpRate.Count || prop.Count > PropertyTextList.Count)
        {
            Debug.LogError("The officer property quantity error!!");
        }
        // Clear and hide every row first so rows beyond this officer's property count don't keep an
        // earlier officer's text.
        for (int i = 0; i < PropertyTextList.Count; i += 1)
        {
            PropertyTextList[i].text = string.Empty;
            PropertyTextList[i].transform.parent.gameObject.SetActive(false);
        }

        WarsPropertyCfg propertyData;
        string floatString   = string.Empty;
        float finalNum       = 0.0f;
        for (int i = 0; i < prop.Count; i++)
        {
            propertyData = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsPropertyCfg>(CfgType.WarsProperty, prop[i]);
            // A property ID with no config row leaves its row hidden; later properties still use
            // their own index.
            if (propertyData == null)
            {
                continue;
            }
            PropertyTextList[i].transform.parent.gameObject.SetActive(true);
            // The base value grows linearly with each level above 1, then is scaled by 0.1 and
            // shown as a percent. Example: value 50, growth 2, lv 11 gives (50 + 20) * 0.1 = 7,
            // shown as "+7.00%". Zero or negative values get no plus sign.
            finalNum     = (value[i] + (lv - 1) * growUpRate[i]) * 0.1f;
            floatString  = finalNum > 0.0f ? "+" + finalNum.ToString("F2") : finalNum.ToString("F2");
            PropertyTextList[i].text = propertyData.PropertyName + ": <color=white>" + floatString + "%</color>";
        }
    }
    /// <summary>
    /// Only the first skill ID is shown. An empty list, or an ID with no skill config, hides the
    /// icon.
    /// </summary>
    private void _setSkill(List<int> skList)
    {
        if (skList.Count <= 0)
        {
            SkillIcon.gameObject.SetActive(false);
            return;
        }
        var skillData = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, skList[0]);
        if (skillData == null)
        {
            Debug.LogError("Can't find skill!! ID: " + skList[0]);
            SkillIcon.gameObject.SetActive(false);
            return;
        }
        SkillIcon.SetItemInfo(skillData.SkillName, skillData.Icon, 
                          skillData.SkillDesc, string.Empty, 
                          GamePlayUtility.LoadIconType.Skill);
    }

    private void _addNetworkEvent()
    {
        // Redraws this slot when the break-level answer is for its officer.
        EventClass.AddListener(SToCEventCode._2315 ,new DelegateSessionData(_receiveBreakOfficerLv));
    }
    private void _removeNetworkEvent()
    {
        // A fresh delegate still removes the listener added in _addNetworkEvent, because C#
        // delegate equality compares target and method.
        EventClass.RemoveListener(SToCEventCode._2315, new DelegateSessionData(_receiveBreakOfficerLv));
    }
    /// <summary>
    /// The slot background, change, remove and detail objects each get one click handler; setting
    /// onClick replaces any earlier handler.
    /// </summary>
    private void _addDelegate()
    {
        UGUIListener.Get(this.gameObject).onClick = _onSlotClick;
        UGUIListener.Get(ChangeOfficer).onClick = _onChangeOfficerClick;
        UGUIListener.Get(RemoveOfficer).onClick = _onRemoveOfficerClick;
        UGUIListener.Get(GoDetail).onClick      = _onGoDetailClick;
    }
    private void _removeDelegate()
    {
        UGUIListener.Get(this.gameObject).onClick = null;
        UGUIListener.Get(ChangeOfficer).onClick = null;
        UGUIListener.Get(RemoveOfficer).onClick = null;
        UGUIListener.Get(GoDetail).onClick      = null;
    }

    /// <summary>
    /// Shows a waiting box, then sends a modify request holding the single officer ID and the
    /// modify type as an int; no reply callback is passed to Send here.
    /// </summary>
    private void _requestModifyOfficer(int serverID, OfficerInventoryPanel.OfficerModifyType type)
    {
        try
        {
            Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.ModifyOfficerWaiting);
            var sendData   = new MsgClass.Req_ModifyOfficer();
            sendData.dataIDs.Add(serverID);
            sendData.modifyType = (int)type;
            NetManager.Send(sendData, CToSEventCode._2309, null);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// The board request carries the officer ID, the selected dock, this slot's ID, the
    /// keep-proficiency choice as 1 or 0, and the ShipOfficerPanel open type as upType.
    /// </summary>
    private void _requestUpOfficer(int serverID, bool isKeepSkillful)
    {
        try
        {
            Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.UpOfficer);
            var sendData     = new MsgClass.Req_UpOfficer();
            sendData.dataID  = serverID;
            sendData.dockID  = Wars_Values.p_data.GetDockSelected();
            sendData.setsID  = _slotID;
            sendData.param   = isKeepSkillful ? 1 : 0;
            sendData.upType  = (int)UIManager.ins.GetCompByName<ShipOfficerPanel>("ShipOfficerPanel").GetOpenType();
            NetManager.Send(sendData, CToSEventCode._2313, null);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
    #region --Callback--
    /// <summary>
    /// Portrait clicks follow the same rule as slot clicks: they open the inventory only when the
    /// slot is empty.
    /// </summary>
    private void _onOfficerIconClick(OfficerIcon obj)
    {
        if (_serverID >= 0)
        {
            return;
        }
        _openOfficerInventory();
    }
    #endregion
    #region --網路事件--
    /// <summary>
    /// Every slot instance receives this answer, but only the slot whose officer matches dataID,
    /// and whose officer is still in OfficerDic, redraws itself with its existing _slotID.
    /// </summary>
    private void _receiveBreakOfficerLv(SessionData sd)
    {
        var msgData  = sd.getData<MsgClass.Ans_BreakOfficerLv>();
        if (msgData == null)
        {
            Debug.LogWarning("The _receiveBreakOfficerLv data is null!!");
            return;
        }
        WarsOfficerInfo officerInfo = null;
        if (msgData.dataID == _serverID && Wars_Values.p_data.OfficerDic.TryGetValue(msgData.dataID, out officerInfo))
        {
            SetOfficerInfo(_slotID, officerInfo);
        }
    }
    #endregion
    #region --應用事件--
    private void _onSlotClick(GameObject obj)
    {
        if (_serverID >= 0)
        {
            return;
        }
        _openOfficerInventory();
    }
    /// <summary>
    /// Unlike slot clicks, the change button opens the inventory even when an officer is seated.
    /// </summary>
    private void _onChangeOfficerClick(GameObject obj)
    {
        _openOfficerInventory();
    }
    /// <summary>
    /// Needs a selected dock index in [0, p_dockOwned); otherwise it logs and does nothing. A Ship
    /// open type sets the inventory to AboardOfficer and any other type to AboardPilot. It then
    /// registers _aboardCallback, shows the panel, and filters by the open type and the selected
    /// ship's nationID.
    /// </summary>
    private void _openOfficerInventory()
    {
        if (Wars_Values.p_data.GetDockSelected() < 0 || Wars_Values.p_data.GetDockSelected() >= Wars_Values.p_data.p_dockOwned)
        {
            Debug.LogError("There is no ship selected!!");
            return;
        }
        var officerInventory = UIManager.ins.GetCompByName<OfficerInventoryPanel>("OfficerInventoryPanel");
        var openType         = UIManager.ins.GetCompByName<ShipOfficerPanel>("ShipOfficerPanel").GetOpenType();
        if (openType == ShipOfficerPanel.OpenPanelType.Ship)
        {
            officerInventory.SetType(OfficerInventoryPanel.OpenFromType.AboardOfficer);
        }
        else
        {
            officerInventory.SetType(OfficerInventoryPanel.OpenFromType.AboardPilot);
        }
        officerInventory.RegistAboardCallbackToIDCard(new IDCardPanel.AboardDel(_aboardCallback));
        UIManager.ins.SetUIVisible(officerInventory, true);
        officerInventory.SetAboardFilter(openType, Wars_Values.p_data.p_ships[Wars_Values.p_data.GetDockSelected()].shipInfo.nationID);
    }
    /// <summary>
    /// Sends a Disembark request for the seated officer; this slot is not redrawn here.
    /// </summary>
    private void _onRemoveOfficerClick(GameObject obj)
    {
        if (_serverID < 0)
        {
            return;
        }
        _requestModifyOfficer(_serverID, OfficerInventoryPanel.OfficerModifyType.Disembark);
    }

    /// <summary>
    /// Opens IDCardPanel in ShipOfficerDetail mode for the seated officer, only if that officer is
    /// still in OfficerDic and the panel is found.
    /// </summary>
    private void _onGoDetailClick(GameObject obj)
    {
        if (_serverID < 0)
        {
            return;
        }
        if (Wars_Values.p_data.OfficerDic.ContainsKey(_serverID))
        {
            var IDCard = UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel");
            if (IDCard != null)
            {
                IDCard.SetOpenType(OfficerInventoryPanel.OpenFromType.ShipOfficerDetail);
                IDCard.SetVisible(true);
                IDCard.SetOfficerInfo(Wars_Values.p_data.OfficerDic[_serverID]);
            }
        }
    }

    /// <summary>
    /// Called through IDCardPanel.AboardDel with the chosen officer. An ID missing from OfficerDic
    /// is only logged and the request is still sent; ReturnPanel is hidden first if it is showing
    /// the officer inventory.
    /// </summary>
    private void _aboardCallback(int serverID, bool isKeepSkillful)
    {
        if (!Wars_Values.p_data.OfficerDic.ContainsKey(serverID))
        {
            DebugHandler.LogError("The officer (server ID :" + serverID + ") doesn't exist!!");
        }
        if (UIManager.ins.GetCompByName<ReturnPanel>("ReturnPanel").GetNowType() == ReturnPanel.OpenPanelType.OfficerInventory)
        {
            UIManager.ins.GetCompByName<ReturnPanel>("ReturnPanel").SetVisible(false);
        }
        _requestUpOfficer(serverID, isKeepSkillful);
    }
    #endregion
    #region --_setPic()--
    /// <summary>
    /// A null texture hides the image and logs the object's name; otherwise the texture is set and
    /// the image shown.
    /// </summary>
    private void _setPic(RawImage picObj, Texture pic)
    {
        if (pic != null)
        {
            picObj.texture = pic;
            picObj.gameObject.SetActive(true);
        }
        else
        {
            DebugHandler.LogError("Set IDCard icon error!! the error object: " + picObj.name);
            picObj.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// A missing label key leaves msg null, so labels read ": " or empty. Listeners are added once
    /// per instance here and removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        string msg;
        Wars_Values.stringsDic.TryGetValue(SkillfulMsg, out msg);
        SkillfulText.text = msg + ": ";
        Wars_Values.stringsDic.TryGetValue(SkillMsg, out msg);
        SkillText.text    = msg + ": ";
        Wars_Values.stringsDic.TryGetValue(RemoveMsg, out msg);
        RemoveOfficerText.text = msg;
        Wars_Values.stringsDic.TryGetValue(ChangeMsg, out msg);
        ChangeOfficerText.text = msg;
        _addNetworkEvent();
        _addDelegate();
    }

    /// <summary>
    /// Portrait clicks go to _onOfficerIconClick, which applies the same empty-slot rule as a slot
    /// click.
    /// </summary>
    private void Start()
    {
        HalfBodyPic.RegistClickCallback(_onOfficerIconClick);
    }

    private void OnDestroy()
    {
        _removeDelegate();
        _removeNetworkEvent();
    }
}
