/*
 * Shows one officer's ID card as a panel with three tabs: details, promotion to a higher rank, and
 * raising the level cap. SetOfficerInfo fills all three tabs at once. It reads the officer record
 * and the config tables, and sets the readiness flags that the confirm buttons check before
 * sending a request to the server. Callers must call SetOpenType first, then SetVisible(true),
 * then SetOfficerInfo. SetOfficerInfo reads the open type, and SetVisible(true) runs Init, which
 * would clear flags set any earlier. Server replies arrive on listeners registered in Awake. Each
 * reply reopens the panel, reloaded from the player's officer dictionary. Boarding an officer goes
 * through SkillfulWarningPanel and then the callback registered with RegistAboardCallback.
 */
using NFLCfg;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake and OnDestroy register and remove all listeners, so the panel keeps handling server
/// replies while it is hidden.
/// </summary>
public class IDCardPanel : BaseUIClass
{
    /// <summary>
    /// Message ids of the labels and notices the card shows (keys into Wars_Values.stringsDic).
    /// </summary>
    public const int SilverNotEnoughMsg = 107;

    public const int CostMsg = 1299;

    public const int PromotionMsg = 2022;

    public const int CancelMsg = 2023;

    public const int DetailTitleMsg = 2027;

    public const int RankMsg = 2028;

    /// <summary>
    /// SetOfficerInfo adds the officer's Job enum value to this base to get the message id of the
    /// job name, so an enum value of 2 reads message 2035.
    /// </summary>
    public const int JobOffset = 2033;

    public const int PropertyOffset = 2070;

    public const int NationMsg = 2080;

    public const int PropertyMsg = 2081;

    public const int QualityMsg = 2082;

    public const int SkillMsg = 2083;

    public const int DetailMsg = 2084;

    public const int MaterialMsg = 2085;

    public const int AboardMsg = 2086;

    public const int IDCardMsg = 2094;

    public const int NewMsg = 2096;

    public const int LevelMsg = 2102;

    public const int JobTitleMsg = 2104;

    public const int UpgradeSuccessMsg = 2135;

    public const int PractisedClearConfirmMsg = 2136;

    public const int SkillfulMsg = 2137;

    public const int SkillfulShipMsg = 2138;

    public const int MaterialNotEnoughMsg = 2248;

    public const int OfficerMaterialNotEnoughMsg = 2249;

    public const int OfficerMaterialNotSelect = 2250;

    public const int LevelNotEnough = 2251;

    public const int ForMaterialMsg = 2268;

    public const int GoShipMsg = 2272;

    public const int LvBreakMsg = 2274;

    public const int BreakMsg = 2275;

    public const int MaxLvMsg = 2276;

    public const int SelectedMsg = 2277;

    public const int SelectMaterialMsg = 2280;

    public const int BreakSuccessMsg = 2281;

    public const int BasePrice = 20;

    /// <summary>
    /// Skillful at or below this value costs nothing when the officer boards another ship.
    /// </summary>
    public const int BasicSkillful = 10;

    /// <summary>
    /// Icon name shown in a skill slot when there is no skill, or when the skill's config cannot be
    /// found.
    /// </summary>
    public const string EmptySkill = "cy_skill_wu";

    public GameObject Body;

    /// <summary>
    /// Clicking this backdrop closes the panel, the same as CancelButton.
    /// </summary>
    public GameObject BlackBK;

    /// <summary>
    /// _setContentType keeps exactly one of these three tab roots active.
    /// </summary>
    public GameObject DetailUI;

    public GameObject UpgradeUI;

    public GameObject LvBreakUI;

    public GameObject DetailBtn;

    public GameObject UpgradeBtn;

    public GameObject LvBreakBtn;

    /// <summary>
    /// Large portrait of the officer, set from the officer record in SetOfficerInfo.
    /// </summary>
    public OfficerIcon HalfBodyIcon;

    public Text IDCardTitle;

    public Text DetailText;

    public Text UpgradeText;

    public Text LvBreakText;

    public Text Title;

    public Text LevelText;

    public Text JobText;

    public Text NationText;

    public Text SkillfulText;

    public Text SkillfulShipText;

    /// <summary>
    /// Each text's parent object is the row that gets shown or hidden. This list should have the
    /// same length as PropertyQualityTextList, one entry for each property slot.
    /// </summary>
    public List<Text> PropertyTextList;

    public List<Text> PropertyQualityTextList;

    public Text ExpValue;

    public Text SkillfulValue;

    public Text AboardText;

    public Text GoShipText;

    public Text ForMaterialText;

    public GameObject ExpBar;

    public GameObject SkillfulBar;

    public GameObject AboardButton;

    public GameObject GoShipButton;

    public GameObject CancelButton;

    public AttachmentIcon SkillIcon;

    /// <summary>
    /// Tab images, tinted in the order detail, promotion, level break. _setContentType indexes 0 to
    /// 2 directly, so the list needs at least three entries.
    /// </summary>
    public List<Image> TabPic;

    /// <summary>
    /// Portraits of the officer before and after promotion, shown side by side on the promotion
    /// tab.
    /// </summary>
    public OfficerIcon BeforeIcon;

    public OfficerIcon AfterIcon;

    public Text UpgradeTitle;

    public Text MaterialTitle;

    /// <summary>
    /// Promotion-tab property rows. Row j copies the text of PropertyTextList row j and appends the
    /// promoted value.
    /// </summary>
    public List<Text> PropertyTextList2;

    public Text CostText;

    public Text Cost;

    public Text SelectMaterialText;

    public Text SelectedNumText;

    public Text SelectedNum;

    public Text ConfirmUpgradeButtonText;

    public GameObject SkillInfoObj;

    public AttachmentIcon BeforeSkillIcon;

    public AttachmentIcon AfterSkillIcon;

    /// <summary>
    /// Slots for officers consumed as promotion material. Only the first _needOfficerCount slots
    /// are shown, and clicking any slot opens SelectMUI.
    /// </summary>
    public List<OfficerIcon> OfficerMaterialIconList;

    public GameObject ConfirmUpgradeButton;

    public Text BreakTitle;

    public Text MaterialTitle2;

    public Text MaxLvTitle;

    public Text BeforeLevel;

    public Text AfterLevel;

    public Text CostText2;

    public Text Cost2;

    public Text LevelRequire2;

    public Text LevelRequireText2;

    public Text ConfirmLvBreakButtonText;

    /// <summary>
    /// Item slots on the level-break tab. Cost items beyond the number of slots are skipped with a
    /// warning.
    /// </summary>
    public List<AttachmentIcon> MaterialIconList2;

    public GameObject ConfirmLvBreakButton;

    /// <summary>
    /// Material selection panel. Its SelectedCardServerID list is the single source of which
    /// officers are chosen, and it is sent with the promotion request.
    /// </summary>
    public SelectMaterialPanel SelectMUI;

    public SkillfulWarningPanel SKWarningUI;

    /// <summary>
    /// Set by RegistAboardCallback. If it is null, confirming a boarding does nothing and the panel
    /// stays open.
    /// </summary>
    private IDCardPanel.AboardDel _aboardHandler;

    /// <summary>
    /// The officer on display. _reset clears it when the panel hides, so handlers that read it only
    /// work while the panel is shown.
    /// </summary>
    private WarsOfficerInfo _info;

    private OfficerInventoryPanel.OpenFromType _openType;

    private IDCardPanel.ContentType _nowContentType;

    /// <summary>
    /// Number of officers the promotion consumes. It stays 0 when the promotion cost has no OFFICER
    /// entry.
    /// </summary>
    private int _needOfficerCount;

    /// <summary>
    /// Promotion readiness flags. Init clears them and _setPromotionRequire only ever sets them to
    /// true. _isOfficerEnough starts true so that a promotion with no officer cost passes that
    /// check.
    /// </summary>
    private bool _isMoneyEnough;

    private bool _isOfficerEnough = true;

    private bool _isItemEnough;

    /// <summary>
    /// Level-break readiness flags, filled in by SetOfficerInfo and _setLvBreakRequire.
    /// </summary>
    private bool _isLevelEnough;

    private bool _isMoneyEnough2;

    /// <summary>
    /// Full width of the experience bar. The bar's width is this times the fraction of experience
    /// gained toward the next level.
    /// </summary>
    public float EBarLength = 687f;

    /// <summary>
    /// Full width of the skillful bar. The skillful value is read on a scale of 100.
    /// </summary>
    public float SKBarLength = 268f;

    /// <summary>
    /// Tint for inactive tabs. EnableColor marks the active tab.
    /// </summary>
    public Color HideColor = new Color(0.7137255f, 0.7137255f, 0.7137255f, 0.63529414f);

    public Color EnableColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Returns to the detail tab and clears every readiness flag. It runs on each show, so
    /// SetOfficerInfo must come after SetVisible(true) or its flags are lost.
    /// </summary>
    public void Init()
    {
        this._setContentType(IDCardPanel.ContentType.DetailContent);
        this._needOfficerCount = 0;
        this._isMoneyEnough = false;
        this._isOfficerEnough = true;
        this._isItemEnough = false;
        this._isLevelEnough = false;
        this._isMoneyEnough2 = false;
    }

    /// <summary>
    /// Showing re-initialises the tab and flags. Hiding goes through _reset, which drops the
    /// officer and the material selection.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        this.Body.SetActive(isVisible);
        this.BlackBK.SetActive(isVisible);
        if (isVisible)
        {
            this.Init();
        }
        else
        {
            this._reset();
        }
    }

    /// <summary>
    /// Decides which action buttons _setTypeButton shows. _reset returns it to Normal whenever the
    /// panel hides.
    /// </summary>
    public void SetOpenType(OfficerInventoryPanel.OpenFromType type)
    {
        this._openType = type;
    }

    public void SetOfficerInfo(WarsOfficerInfo data)
    {
        // A null officer hides only Body, and BlackBK keeps its current state.
        if (data == null)
        {
            this.Body.SetActive(false);
            return;
        }
        this._info = data;
        this.HalfBodyIcon.SetItem(data);
        // LvBreak holds the level caps, and NowLvBreak picks the current one. With LvBreak [30,
        // 50, 70] and NowLvBreak 1, the cap shown is 50.
        this._setLevel(data.Lv, data.LvBreak[data.NowLvBreak]);
        this._setExp(data.Lv, data.LvBreak[data.NowLvBreak], data.Exp);
        this._setSkillful(data.Skillful);
        this._setPreviousShip(data.LastShipClass);
        this._setNation(data.Nation);
        this._setJob(JobOffset + (int)data.Job);
        // Property quality is graded at the final cap, the last entry (70 in the example above),
        // and not at the current cap.
        this._setPropertyText(data.PropertyID, data.Property, data.GrowUpRate, data.Lv, data.LvBreak[data.LvBreak.Count - 1]);
        this._setSkill(data.SkillID);
        // An officer with no job shows the note that it serves as material.
        if (data.Job != Wars_ObjectData.OfficerJob.NONE)
        {
            this.ForMaterialText.gameObject.SetActive(false);
        }
        else
        {
            this.ForMaterialText.gameObject.SetActive(true);
        }
        this._setTypeButton();
        // The promotion tab is only refreshed when the officer has a promotion target with a
        // config. Otherwise its widgets keep whatever they showed before.
        if (data.TransferID > 0)
        {
            WarsOfficerCfg officerCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsOfficerCfg>(CfgType.WarsOfficer, data.TransferID);
            if (officerCfg != null)
            {
                this.BeforeIcon.SetItem(data);
                this.AfterIcon.SetItem(officerCfg.OfficerData);
                this._setNextPropertyText(data.Lv, officerCfg.OfficerData.Property, officerCfg.OfficerData.GrowUpRate);
                this._setPromotionUISkill(data.SkillID, officerCfg.OfficerData.SkillID);
                this._setPromotionRequire(data.TransferItem);
            }
        }
        // The level-break tab is only filled while a higher cap exists. LvBreakItem is indexed the
        // same way as NowLvBreak to find the cost of reaching the next cap.
        if (data.NowLvBreak < data.LvBreak.Count - 1)
        {
            this._setLvLimitText(data.LvBreak[data.NowLvBreak], data.LvBreak[data.NowLvBreak + 1]);
            this._setLvBreakRequire(data.LvBreakItem[data.NowLvBreak]);
            // At or above the current cap the level can be broken. Level 50 against cap 50 shows
            // "50/50" and sets the flag, while level 42 shows 42 in red.
            if (data.Lv >= data.LvBreak[data.NowLvBreak])
            {
                this.LevelRequire2.text = string.Concat(new object[]
                {
                    data.Lv,
                    "/",
                    data.LvBreak[data.NowLvBreak]
                });
                this._isLevelEnough = true;
            }
            else
            {
                this.LevelRequire2.text = string.Concat(new object[]
                {
                    "<color=red>",
                    data.Lv,
                    "</color>/",
                    data.LvBreak[data.NowLvBreak]
                });
            }
        }
    }

    /// <summary>
    /// The registered handler receives the officer's ServerID and whether skillful is kept. Only
    /// one handler is held, and a new one replaces the old.
    /// </summary>
    public void RegistAboardCallback(IDCardPanel.AboardDel del)
    {
        this._aboardHandler = del;
    }

    /// <summary>
    /// Redraws the material slots from SelectMUI's current selection. Slot i shows the i-th
    /// selected officer. Slots past the selection are re-initialised, and those within the needed
    /// count are shown again. If an id is missing from OfficerDic, its slot is left unchanged.
    /// </summary>
    public void UpdateSelectOfficerMaterialStatus(bool status)
    {
        for (int i = 0; i < this.OfficerMaterialIconList.Count; i++)
        {
            if (i < this.SelectMUI.SelectedCardServerID.Count)
            {
                WarsOfficerInfo warsOfficerInfo;
                Wars_Values.p_data.OfficerDic.TryGetValue(this.SelectMUI.SelectedCardServerID[i], out warsOfficerInfo);
                if (warsOfficerInfo != null)
                {
                    this.OfficerMaterialIconList[i].SetItem(warsOfficerInfo);
                }
            }
            else
            {
                this.OfficerMaterialIconList[i].Init();
                if (i < this._needOfficerCount)
                {
                    this.OfficerMaterialIconList[i].gameObject.SetActive(true);
                }
            }
        }
        // The selected count turns red while short, so one of two needed reads "1/2" with the 1 in
        // red.
        if (this.SelectMUI.SelectedCardServerID.Count >= this._needOfficerCount)
        {
            this.SelectedNum.text = this.SelectMUI.SelectedCardServerID.Count.ToString() + "/" + this._needOfficerCount.ToString();
        }
        else
        {
            this.SelectedNum.text = "<color=red>" + this.SelectMUI.SelectedCardServerID.Count.ToString() + "</color>/" + this._needOfficerCount.ToString();
        }
    }

    private void _reset()
    {
        this._setContentType(IDCardPanel.ContentType.DetailContent);
        this._openType = OfficerInventoryPanel.OpenFromType.Normal;
        if (this._info != null)
        {
            this._info = null;
        }
        // Clearing the selection here means each opening starts with no material officers chosen.
        this.SelectMUI.Reset();
    }

    private void _setContentType(IDCardPanel.ContentType type)
    {
        this._nowContentType = type;
        // ContentType.None matches no case and leaves the tabs as they were.
        switch (type)
        {
            case IDCardPanel.ContentType.DetailContent:
                this.DetailUI.SetActive(true);
                this.UpgradeUI.SetActive(false);
                this.LvBreakUI.SetActive(false);
                this.TabPic[0].color = this.EnableColor;
                this.TabPic[1].color = this.HideColor;
                this.TabPic[2].color = this.HideColor;
                break;
            case IDCardPanel.ContentType.UpgradeContent:
                this.DetailUI.SetActive(false);
                this.UpgradeUI.SetActive(true);
                this.LvBreakUI.SetActive(false);
                this.TabPic[0].color = this.HideColor;
                this.TabPic[1].color = this.EnableColor;
                this.TabPic[2].color = this.HideColor;
                break;
            case IDCardPanel.ContentType.LvBreakContent:
                this.DetailUI.SetActive(false);
                this.UpgradeUI.SetActive(false);
                this.LvBreakUI.SetActive(true);
                this.TabPic[0].color = this.HideColor;
                this.TabPic[1].color = this.HideColor;
                this.TabPic[2].color = this.EnableColor;
                break;
        }
    }

    private void _setLevel(int lv, int lvLimit)
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(LevelMsg, out text);
        // At or above the cap the level is drawn in yellow, to show it cannot rise further without
        // a break.
        if (lv < lvLimit)
        {
            this.LevelText.text = text + ": <color=white>" + lv.ToString() + "/" + lvLimit.ToString() + "</color>";
        }
        else
        {
            this.LevelText.text = string.Concat(new string[]
            {
                text,
                ": <color=yellow>",
                lv.ToString(),
                "</color><color=white>/",
                lvLimit.ToString(),
                "</color>"
            });
        }
    }

    private void _setExp(int lv, int lvLimit, int exp)
    {
        // At the cap there is nothing left to earn, so the bar shows the previous level's
        // requirement as full. With level 50 and cap 50, grade 49 is looked up and shown as
        // "need/need". A cap of 1 would give level 0, so it is raised back to 1.
        if (lvLimit == lv)
        {
            lv--;
            exp = -1;
            if (lv == 0)
            {
                lv = 1;
            }
        }
        // The grade config is keyed by level, and its OfficerExp is the experience needed at that
        // level.
        WarsGradeCfg gradeCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsGradeCfg>(CfgType.WarsGrade, lv);
        RectTransform rectTransform = this.ExpBar.transform as RectTransform;
        // A missing grade gives an empty bar and "0/0".
        if (gradeCfg == null)
        {
            rectTransform.sizeDelta = new Vector2(0f, rectTransform.sizeDelta.y);
            this.ExpValue.text = "0/0";
        }
        else
        {
            if (exp == -1)
            {
                exp = gradeCfg.OfficerExp;
            }
            float barWidth = this.EBarLength * exp / ((gradeCfg.OfficerExp != 0) ? gradeCfg.OfficerExp : 1);
            rectTransform.sizeDelta = new Vector2((barWidth <= this.EBarLength) ? barWidth : this.EBarLength, rectTransform.sizeDelta.y);
            this.ExpValue.text = exp.ToString() + "/" + gradeCfg.OfficerExp.ToString();
        }
    }

    private void _setSkillful(int skillful)
    {
        RectTransform rectTransform = this.SkillfulBar.transform as RectTransform;
        // Negative skillful is shown as zero.
        if (skillful < 0)
        {
            rectTransform.sizeDelta = new Vector2(0f, rectTransform.sizeDelta.y);
            this.SkillfulValue.text = "0/100";
        }
        else
        {
            // Skillful 25 gives a width of 268 × 25 / 100 = 67.
            float barWidth = this.SKBarLength * skillful / 100f;
            rectTransform.sizeDelta = new Vector2(barWidth, rectTransform.sizeDelta.y);
            this.SkillfulValue.text = skillful.ToString() + "/100";
        }
    }

    private void _setPreviousShip(int lastShip)
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(SkillfulShipMsg, out text);
        this.SkillfulShipText.text = text + " ";
        // A negative ship class means the officer has no previous ship, so a dash is shown.
        if (lastShip >= 0)
        {
            string shipName = "-";
            if (Wars_Values.typesShipNameDic.ContainsKey(lastShip))
            {
                shipName = Wars_Values.typesShipNameDic[lastShip];
            }
            else
            {
                // An unknown ship class logs an error and falls back to a dash.
                Debug.LogError("Can not find the ship name! shipclass: " + lastShip.ToString());
            }
            this.SkillfulShipText.text = this.SkillfulShipText.text + "<color=white>" + shipName + "</color>";
        }
        else
        {
            this.SkillfulShipText.text += "-";
        }
    }

    private void _setNation(int nation)
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(NationMsg, out text);
        this.NationText.text = text + ": ";
        NationCfg nationCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<NationCfg>(CfgType.Nation, nation);
        // If the nation config is missing, only the label is shown.
        if (nationCfg != null)
        {
            this.NationText.text = this.NationText.text + "<color=white>" + nationCfg.Name + "</color>";
        }
    }

    /// <summary>
    /// The argument is already a message id, offset from JobOffset by the caller. If it is not
    /// found, only the label is shown.
    /// </summary>
    private void _setJob(int job)
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(JobTitleMsg, out text);
        this.JobText.text = text + ": ";
        if (Wars_Values.stringsDic.TryGetValue(job, out text))
        {
            this.JobText.text = this.JobText.text + "<color=white>" + text + "</color>";
        }
    }

    private void _setPropertyText(List<int> prop, List<float> value, List<float> growUpRate, int lv, int lvLimit)
    {
        // A count mismatch is only logged, and filling goes ahead anyway.
        if (prop.Count != value.Count || prop.Count != growUpRate.Count || prop.Count > this.PropertyTextList.Count || prop.Count > this.PropertyQualityTextList.Count || this.PropertyTextList.Count != this.PropertyQualityTextList.Count)
        {
            Debug.LogError("The officer property quantity error!!");
        }
        // Every row is cleared and hidden first. Rows whose property config is missing stay
        // hidden.
        for (int i = 0; i < this.PropertyTextList.Count; i++)
        {
            this.PropertyTextList[i].text = string.Empty;
            this.PropertyQualityTextList[i].text = string.Empty;
            this.PropertyTextList[i].transform.parent.gameObject.SetActive(false);
        }
        string valueText = string.Empty;
        float currentValue = 0f;
        float maxValue = 0f;
        int qualityRank = 0;
        string text;
        Wars_Values.stringsDic.TryGetValue(QualityMsg, out text);
        for (int j = 0; j < prop.Count; j++)
        {
            WarsPropertyCfg propertyCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsPropertyCfg>(CfgType.WarsProperty, prop[j]);
            if (propertyCfg != null)
            {
                this.PropertyTextList[j].transform.parent.gameObject.SetActive(true);
                // Values are stored in tenths of a percent and grow linearly per level. A base of
                // 50 with rate 2 at level 11 gives (50 + 10 × 2) × 0.1 = 7.00, shown as "+7.00%".
                // Zero or negative values get no plus sign.
                currentValue = (value[j] + (lv - 1) * growUpRate[j]) * 0.1f;
                valueText = ((currentValue <= 0f) ? currentValue.ToString("F2") : ("+" + currentValue.ToString("F2")));
                this.PropertyTextList[j].text = propertyCfg.PropertyName + ": <color=white>" + valueText + "%</color>";
                // Quality is judged on the value at lvLimit, the final cap. The first Extent
                // threshold whose magnitude is at least that value's magnitude gives the rank. If
                // no threshold fits, the rank is 3 (S). With Extent [5, 10, 15] and a value of 12,
                // k is 2, which is A.
                maxValue = (value[j] + (lvLimit - 1) * growUpRate[j]) * 0.1f;
                qualityRank = 3;
                for (int k = 0; k < propertyCfg.Extent.Count; k++)
                {
                    if (Mathf.Abs(maxValue) <= Mathf.Abs(propertyCfg.Extent[k]))
                    {
                        qualityRank = k;
                        break;
                    }
                }
                this.PropertyQualityTextList[j].text = text + ": " + this._getQualityRankColorString(qualityRank);
            }
        }
    }

    /// <summary>
    /// Ranks 0 to 3 map to C, B, A and S, each with its own colour. Any other number gets no colour
    /// tag and prints as the bare number, since the enum has no name for it.
    /// </summary>
    private string _getQualityRankColorString(int qualityRank)
    {
        string text = string.Empty;
        string str = "</color>";
        switch ((IDCardPanel.QualityLevel)qualityRank)
        {
            case IDCardPanel.QualityLevel.C:
                text = "<color=#49D970FF>";
                break;
            case IDCardPanel.QualityLevel.B:
                text = "<color=#35ABDBFF>";
                break;
            case IDCardPanel.QualityLevel.A:
                text = "<color=#D63ACFFF>";
                break;
            case IDCardPanel.QualityLevel.S:
                text = "<color=#FF4808FF>";
                break;
        }
        return text + ((IDCardPanel.QualityLevel)qualityRank).ToString() + str;
    }

    /// <summary>
    /// Computes the promoted officer's values with the target's base values and rates, at the
    /// officer's current level. It appends them after the current row text, so _setPropertyText
    /// must run first, as SetOfficerInfo does.
    /// </summary>
    private void _setNextPropertyText(int lv, List<float> nextValue, List<float> growUpRate)
    {
        if (nextValue.Count > this.PropertyTextList2.Count || this.PropertyTextList.Count != this.PropertyTextList2.Count)
        {
            Debug.LogError("The officer NextProperty quantity error!!");
        }
        for (int i = 0; i < this.PropertyTextList2.Count; i++)
        {
            this.PropertyTextList2[i].text = string.Empty;
            this.PropertyTextList2[i].transform.parent.gameObject.SetActive(false);
        }
        float nextPercent = 0f;
        string valueText = string.Empty;
        for (int j = 0; j < nextValue.Count; j++)
        {
            this.PropertyTextList2[j].transform.parent.gameObject.SetActive(true);
            nextPercent = (nextValue[j] + (lv - 1) * growUpRate[j]) * 0.1f;
            valueText = ((nextPercent <= 0f) ? nextPercent.ToString("F2") : ("+" + nextPercent.ToString("F2")));
            this.PropertyTextList2[j].text = string.Concat(new string[]
            {
                this.PropertyTextList[j].text,
                "<color=white> >> ",
                valueText,
                "%</color>"
            });
        }
    }

    /// <summary>
    /// Only the first skill in the list is shown. An empty list or an unknown skill id shows the
    /// empty-skill icon, and an unknown id also logs an error.
    /// </summary>
    private void _setSkill(List<int> skList)
    {
        if (skList.Count <= 0)
        {
            this.SkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
            return;
        }
        WarsSkillCfg skillCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, skList[0]);
        if (skillCfg != null)
        {
            this.SkillIcon.SetItemInfo(skillCfg.SkillName, skillCfg.Icon, skillCfg.SkillDesc, string.Empty, GamePlayUtility.LoadIconType.Skill);
            return;
        }
        Debug.LogError("Can't find skill!! ID: " + skList[0]);
        this.SkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
    }

    /// <summary>
    /// Fills the before and after skill icons from the first skill of each list. The after icon is
    /// marked "new" when both skills resolve and their ids differ, or when only the target's skill
    /// resolves.
    /// </summary>
    private void _setPromotionUISkill(List<int> skList, List<int> skList2)
    {
        WarsSkillCfg warsSkillCfg = null;
        WarsSkillCfg warsSkillCfg2 = null;
        if (skList.Count <= 0)
        {
            this.BeforeSkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
        }
        else
        {
            warsSkillCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, skList[0]);
            if (warsSkillCfg != null)
            {
                this.BeforeSkillIcon.SetItemInfo(warsSkillCfg.SkillName, warsSkillCfg.Icon, warsSkillCfg.SkillDesc, string.Empty, GamePlayUtility.LoadIconType.Skill);
            }
            else
            {
                this.BeforeSkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
            }
        }
        if (skList2.Count <= 0)
        {
            this.AfterSkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
        }
        else
        {
            warsSkillCfg2 = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, skList2[0]);
            if (warsSkillCfg2 != null)
            {
                this.AfterSkillIcon.SetItemInfo(warsSkillCfg2.SkillName, warsSkillCfg2.Icon, warsSkillCfg2.SkillDesc, string.Empty, GamePlayUtility.LoadIconType.Skill);
            }
            else
            {
                this.AfterSkillIcon.SetItemInfo(string.Empty, "cy_skill_wu", string.Empty, string.Empty, GamePlayUtility.LoadIconType.Skill);
            }
        }
        if (warsSkillCfg != null && warsSkillCfg2 != null)
        {
            if (warsSkillCfg.ID != warsSkillCfg2.ID)
            {
                this.AfterSkillIcon.SetExtraMarkShow(true);
                string extraText;
                if (Wars_Values.stringsDic.TryGetValue(NewMsg, out extraText))
                {
                    this.AfterSkillIcon.SetExtraText(extraText);
                }
            }
        }
        else if (warsSkillCfg == null && warsSkillCfg2 != null)
        {
            this.AfterSkillIcon.SetExtraMarkShow(true);
            string extraText2;
            if (Wars_Values.stringsDic.TryGetValue(NewMsg, out extraText2))
            {
                this.AfterSkillIcon.SetExtraText(extraText2);
            }
        }
    }

    /// <summary>
    /// Reads every cost row for this promotion. The money row fills Cost and sets the silver flag.
    /// The OFFICER row sets the needed count and has SelectMUI prepare candidates, passing the
    /// required officer's ID and rank plus this officer's ServerID. The promotion has enough
    /// officers when the returned count reaches Number. Other cost types are not acted on.
    /// </summary>
    private void _setPromotionRequire(int transferItem)
    {
        List<WarsOfficerTransferCfg> transferList = Singleton<CfgMgr>.Instance.GetFromMultipleDic<WarsOfficerTransferCfg>(CfgType.WarsOfficerTransfer, transferItem);
        // All slots are re-initialised first, so slots left over from an officer shown earlier do
        // not stay filled.
        for (int i = 0; i < this.OfficerMaterialIconList.Count; i++)
        {
            this.OfficerMaterialIconList[i].Init();
        }
        this._needOfficerCount = 0;
        for (int j = 0; j < transferList.Count; j++)
        {
            if (transferList[j].Type == GoodsType.NORMAL_MONEY)
            {
                this.Cost.text = transferList[j].Number.ToString();
                if (Wars_Values.p_data.p_moneyN >= transferList[j].Number)
                {
                    this._isMoneyEnough = true;
                }
            }
            else
            {
                int officerMaterialCount = 0;
                if (transferList[j].Type == GoodsType.OFFICER)
                {
                    this._needOfficerCount = transferList[j].Number;
                    this._isOfficerEnough = false;
                    WarsOfficerCfg officerCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsOfficerCfg>(CfgType.WarsOfficer, transferList[j].GoodsID);
                    if (officerCfg != null)
                    {
                        officerMaterialCount = this.SelectMUI.SetOfficerAndGetOfficerMaterialCount(officerCfg.OfficerData.ID, officerCfg.OfficerData.Rank, this._info.ServerID, transferList[j].Number);
                        if (officerMaterialCount >= transferList[j].Number)
                        {
                            this._isOfficerEnough = true;
                        }
                    }
                }
            }
        }
        // Shows the first _needOfficerCount slots. This relies on OfficerMaterialIconList having
        // at least that many entries.
        for (int k = 0; k < this._needOfficerCount; k++)
        {
            this.OfficerMaterialIconList[k].gameObject.SetActive(true);
        }
        if (this.SelectMUI.SelectedCardServerID.Count >= this._needOfficerCount)
        {
            this.SelectedNum.text = this.SelectMUI.SelectedCardServerID.Count.ToString() + "/" + this._needOfficerCount.ToString();
        }
        else
        {
            this.SelectedNum.text = "<color=red>" + this.SelectMUI.SelectedCardServerID.Count.ToString() + "</color>/" + this._needOfficerCount.ToString();
        }
    }

    private void _setLvLimitText(int lvLimit, int nextLvLimit)
    {
        this.BeforeLevel.text = lvLimit.ToString();
        this.AfterLevel.text = nextLvLimit.ToString();
    }

    private void _setLvBreakRequire(int breakItem)
    {
        List<WarsOfficerTransferCfg> transferList = Singleton<CfgMgr>.Instance.GetFromMultipleDic<WarsOfficerTransferCfg>(CfgType.WarsOfficerTransfer, breakItem);
        int iconIndex = 0;
        // Starts true, and any single item in short supply clears it.
        this._isItemEnough = true;
        for (int i = 0; i < transferList.Count; i++)
        {
            if (transferList[i].Type == GoodsType.NORMAL_MONEY)
            {
                this.Cost2.text = transferList[i].Number.ToString();
                if (Wars_Values.p_data.p_moneyN >= transferList[i].Number)
                {
                    this._isMoneyEnough2 = true;
                }
            }
            else
            {
                int itemCount = 0;
                if (transferList[i].Type == GoodsType.ITEM)
                {
                    // Items past the last slot are skipped, so their amounts are neither shown nor
                    // checked.
                    if (iconIndex >= this.MaterialIconList2.Count)
                    {
                        DebugHandler.LogWarning("The transfer items in table are too many!!");
                    }
                    else
                    {
                        itemCount = Wars_Values.p_data.GetItemCount(transferList[i].GoodsID);
                        // Holding 3 of 5 needed clears the flag, and the slot reads "3/5".
                        if (itemCount < transferList[i].Number)
                        {
                            this._isItemEnough = false;
                        }
                        this.MaterialIconList2[iconIndex].SetItemInfo(transferList[i].GoodsID, transferList[i].Type, string.Concat(new object[]
                        {
                            itemCount,
                            "/",
                            transferList[i].Number
                        }));
                        iconIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the action buttons from the open type. Normal and ShipOfficerDetail show promotion
    /// while Rank is below RankLimit, and level break while a higher cap exists. Only Normal offers
    /// a jump to the officer's dock, and only when the officer is docked (Dock at least 0). The
    /// boarding types show only the board button. CollectionBook shows only details, and StorePool
    /// shows none.
    /// </summary>
    private void _setTypeButton()
    {
        switch (this._openType)
        {
            case OfficerInventoryPanel.OpenFromType.Normal:
                this.DetailBtn.SetActive(true);
                if (this._info.Rank < this._info.RankLimit)
                {
                    this.UpgradeBtn.SetActive(true);
                }
                else
                {
                    this.UpgradeBtn.SetActive(false);
                }
                if (this._info.NowLvBreak < this._info.LvBreak.Count - 1)
                {
                    this.LvBreakBtn.SetActive(true);
                }
                else
                {
                    this.LvBreakBtn.SetActive(false);
                }
                this.AboardButton.SetActive(false);
                if (this._info.Dock >= 0)
                {
                    this.GoShipButton.SetActive(true);
                }
                else
                {
                    this.GoShipButton.SetActive(false);
                }
                break;
            case OfficerInventoryPanel.OpenFromType.AboardOfficer:
            case OfficerInventoryPanel.OpenFromType.AboardPilot:
                this.DetailBtn.SetActive(false);
                this.UpgradeBtn.SetActive(false);
                this.LvBreakBtn.SetActive(false);
                this.AboardButton.SetActive(true);
                this.GoShipButton.SetActive(false);
                break;
            case OfficerInventoryPanel.OpenFromType.CollectionBook:
                this.DetailBtn.SetActive(true);
                this.UpgradeBtn.SetActive(false);
                this.LvBreakBtn.SetActive(false);
                this.AboardButton.SetActive(false);
                this.GoShipButton.SetActive(false);
                break;
            case OfficerInventoryPanel.OpenFromType.ShipOfficerDetail:
                this.DetailBtn.SetActive(true);
                if (this._info.Rank < this._info.RankLimit)
                {
                    this.UpgradeBtn.SetActive(true);
                }
                else
                {
                    this.UpgradeBtn.SetActive(false);
                }
                if (this._info.NowLvBreak < this._info.LvBreak.Count - 1)
                {
                    this.LvBreakBtn.SetActive(true);
                }
                else
                {
                    this.LvBreakBtn.SetActive(false);
                }
                this.AboardButton.SetActive(false);
                this.GoShipButton.SetActive(false);
                break;
            case OfficerInventoryPanel.OpenFromType.StorePool:
                this.DetailBtn.SetActive(false);
                this.UpgradeBtn.SetActive(false);
                this.LvBreakBtn.SetActive(false);
                this.AboardButton.SetActive(false);
                this.GoShipButton.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Called once from Awake. Replies are then handled even while the panel is hidden, which is
    /// needed because the confirm buttons hide the panel before the reply arrives.
    /// </summary>
    private void _addNetworkEvent()
    {
        EventClass.AddListener(SToCEventCode.TransRank, new DelegateSessionData(this._receiveTransRank));
        EventClass.AddListener(SToCEventCode.BreakOfficerLv, new DelegateSessionData(this._receiveBreakOfficerLv));
    }

    private void _removeNetworkEvent()
    {
        // A new delegate wrapping the same instance method compares equal to the one added, so
        // this removal matches the registration.
        EventClass.RemoveListener(SToCEventCode.TransRank, new DelegateSessionData(this._receiveTransRank));
        EventClass.RemoveListener(SToCEventCode.BreakOfficerLv, new DelegateSessionData(this._receiveBreakOfficerLv));
    }

    /// <summary>
    /// Assigning onClick replaces any earlier handler on each object. Every material slot shares
    /// one handler that opens the selection panel.
    /// </summary>
    private void _addDelegate()
    {
        UGUIListener.Get(this.DetailBtn).onClick = new UGUIListener.VoidDelegate(this._onDetail);
        UGUIListener.Get(this.UpgradeBtn).onClick = new UGUIListener.VoidDelegate(this._onUpgrade);
        UGUIListener.Get(this.LvBreakBtn).onClick = new UGUIListener.VoidDelegate(this._onLvBreak);
        UGUIListener.Get(this.AboardButton).onClick = new UGUIListener.VoidDelegate(this._onAboard);
        UGUIListener.Get(this.GoShipButton).onClick = new UGUIListener.VoidDelegate(this._onGoShip);
        UGUIListener.Get(this.CancelButton).onClick = new UGUIListener.VoidDelegate(this._onCancel);
        UGUIListener.Get(this.BlackBK).onClick = new UGUIListener.VoidDelegate(this._onCancel);
        UGUIListener.Get(this.ConfirmUpgradeButton).onClick = new UGUIListener.VoidDelegate(this._onConfirmUpgradeButton);
        UGUIListener.Get(this.ConfirmLvBreakButton).onClick = new UGUIListener.VoidDelegate(this._onConfirmLvBreakButton);
        if (this.OfficerMaterialIconList != null)
        {
            for (int i = 0; i < this.OfficerMaterialIconList.Count; i++)
            {
                this.OfficerMaterialIconList[i].RegistClickCallback(new OfficerIcon.ClickDel(this._onClickOfficerMaterialIcon));
            }
        }
    }

    private void _removeDelegate()
    {
        UGUIListener.Get(this.DetailBtn).onClick = null;
        UGUIListener.Get(this.UpgradeBtn).onClick = null;
        UGUIListener.Get(this.LvBreakBtn).onClick = null;
        UGUIListener.Get(this.AboardButton).onClick = null;
        UGUIListener.Get(this.GoShipButton).onClick = null;
        UGUIListener.Get(this.CancelButton).onClick = null;
        UGUIListener.Get(this.BlackBK).onClick = null;
        UGUIListener.Get(this.ConfirmUpgradeButton).onClick = null;
        UGUIListener.Get(this.ConfirmLvBreakButton).onClick = null;
        if (this.OfficerMaterialIconList != null)
        {
            for (int i = 0; i < this.OfficerMaterialIconList.Count; i++)
            {
                this.OfficerMaterialIconList[i].RemoveClickCallback(new OfficerIcon.ClickDel(this._onClickOfficerMaterialIcon));
            }
        }
    }

    /// <summary>
    /// Sends the officer being promoted together with the ServerIDs of the selected material
    /// officers. This must run before the panel hides, because hiding clears _info and the
    /// selection.
    /// </summary>
    private void _requestTransRank()
    {
        try
        {
            MsgClass.Req_TransRank req_TransRank = new MsgClass.Req_TransRank();
            req_TransRank.transDataID = this._info.ServerID;
            req_TransRank.costDataIDs.AddRange(this.SelectMUI.SelectedCardServerID);
            NetManager.Send(req_TransRank, CToSEventCode.TransRank, null);
        }
        catch (Exception)
        {
            throw;
        }
    }

    private void _requestLvBreak()
    {
        try
        {
            NetManager.Send(new MsgClass.Req_BreakOfficerLv
            {
                dataID = this._info.ServerID
            }, CToSEventCode.BreakOfficerLv, null);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Advances the waiting box opened by the confirm button. If the promoted officer is still in
    /// OfficerDic, it shows a success message and reopens the card in Normal mode with the
    /// refreshed record. SetVisible comes before SetOfficerInfo so that Init does not erase the new
    /// flags.
    /// </summary>
    private void _receiveTransRank(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.TransRankWaiting);
        MsgClass.Ans_TransRank data = sd.getData<MsgClass.Ans_TransRank>();
        if (data == null)
        {
            Debug.LogWarning("The _receiveTransRank data is null!!");
            return;
        }
        if (Wars_Values.p_data.OfficerDic.ContainsKey(data.transDataID))
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(UpgradeSuccessMsg);
            this.SetOpenType(OfficerInventoryPanel.OpenFromType.Normal);
            this.SetVisible(true);
            this.SetOfficerInfo(Wars_Values.p_data.OfficerDic[data.transDataID]);
        }
    }

    /// <summary>
    /// Same flow as the promotion reply, for a level break: advance the box, then reopen in Normal
    /// mode on the refreshed officer if it still exists.
    /// </summary>
    private void _receiveBreakOfficerLv(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.BreakOfficerLv);
        MsgClass.Ans_BreakOfficerLv data = sd.getData<MsgClass.Ans_BreakOfficerLv>();
        if (data == null)
        {
            Debug.LogWarning("The _receiveBreakOfficerLv data is null!!");
            return;
        }
        if (Wars_Values.p_data.OfficerDic.ContainsKey(data.dataID))
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(BreakSuccessMsg);
            this.SetOpenType(OfficerInventoryPanel.OpenFromType.Normal);
            this.SetVisible(true);
            this.SetOfficerInfo(Wars_Values.p_data.OfficerDic[data.dataID]);
        }
    }

    /// <summary>
    /// Shows the texture if there is one. Otherwise it hides the image and logs which object
    /// failed.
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

    /// <summary>
    /// Clicks on the tab already active are ignored. The other two tab handlers behave the same
    /// way.
    /// </summary>
    private void _onDetail(GameObject obj)
    {
        if (this._nowContentType == IDCardPanel.ContentType.DetailContent)
        {
            return;
        }
        this._setContentType(IDCardPanel.ContentType.DetailContent);
    }

    private void _onUpgrade(GameObject obj)
    {
        if (this._nowContentType == IDCardPanel.ContentType.UpgradeContent)
        {
            return;
        }
        this._setContentType(IDCardPanel.ContentType.UpgradeContent);
    }

    private void _onLvBreak(GameObject obj)
    {
        if (this._nowContentType == IDCardPanel.ContentType.LvBreakContent)
        {
            return;
        }
        this._setContentType(IDCardPanel.ContentType.LvBreakContent);
    }

    /// <summary>
    /// Boards the officer without a warning in three cases: it has no previous ship, its previous
    /// ship is Premium, or its previous ship class equals the class in the selected dock. Otherwise
    /// it works out the skillful cost of changing ships. A positive cost opens the warning panel,
    /// and the player's answer comes back through _confirmAboardCallback.
    /// </summary>
    private void _onAboard(GameObject obj)
    {
        bool isPremium = false;
        Wars_ObjectData warsShipInfo = null;
        if (this._info.LastShipClass >= 0)
        {
            warsShipInfo = Wars_Values.ShipInfo(this._info.LastShipClass);
        }
        if (warsShipInfo != null)
        {
            isPremium = (warsShipInfo.commonType == Wars_ObjectData.CommonType.Premium);
        }
        if (this._info.LastShipClass < 0 || isPremium || this._info.LastShipClass == Wars_Values.p_data.p_ships[Wars_Values.p_data.GetDockSelected()].shipClass)
        {
            this._confirmAboardCallback(false);
            return;
        }
        if (this.SKWarningUI != null)
        {
            int skillfulCost = Convert.ToInt32(Singleton<CfgMgr>.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 6).Value);
            // Only skillful above BasicSkillful costs anything. With skillful 30 and a setting
            // value of 5, the cost is (30 − 10) × 5 = 100, so the warning opens. Skillful 10 gives
            // 0 and boards directly.
            skillfulCost = (this._info.Skillful - BasicSkillful) * skillfulCost;
            if (skillfulCost > 0)
            {
                this.SKWarningUI.SetVisible(true);
                this.SKWarningUI.SetOfficerInfo(this._info, skillfulCost);
                this.SKWarningUI.RegistAboardCallback(new SkillfulWarningPanel.AboardConfirmDel(this._confirmAboardCallback));
            }
            else
            {
                this._confirmAboardCallback(false);
            }
            return;
        }
        // Without a warning panel, boarding stops here and only an error is logged.
        Debug.LogError("The SkillfulWarningPanel does not exist!!");
    }

    private void _onGoShip(GameObject obj)
    {
        // Valid docks run from 0 up to, but not including, the number the player owns. The panel
        // hides whether or not the dock was valid.
        if (this._info.Dock >= 0 && this._info.Dock < Wars_Values.p_data.p_dockOwned)
        {
            Wars_Values.p_data.SetDockSelected(this._info.Dock);
            UIManager.ins.SetUIVisible<ShipOfficerPanel>("ShipOfficerPanel", true);
        }
        else
        {
            Debug.LogError("Invalid dock!");
        }
        this.SetVisible(false);
    }

    /// <summary>
    /// Hands the officer's ServerID and the keep-skillful choice to the registered handler. The
    /// panel only closes if a handler exists.
    /// </summary>
    private void _confirmAboardCallback(bool isKeepSkillful)
    {
        if (this._aboardHandler != null)
        {
            this._aboardHandler(this._info.ServerID, isKeepSkillful);
            this.SetVisible(false);
        }
    }

    private void _onCancel(GameObject obj)
    {
        this.SetVisible(false);
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failure shows its message: enough material
    /// officers owned, the selection complete, then enough silver. On success it shows the waiting
    /// box, sends the request, and only then hides, because hiding clears the data the request
    /// needs.
    /// </summary>
    private void _onConfirmUpgradeButton(GameObject obj)
    {
        if (!this._isOfficerEnough)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(OfficerMaterialNotEnoughMsg);
        }
        else if (!this.SelectMUI.IsSelectEnough())
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(OfficerMaterialNotSelect);
        }
        else if (!this._isMoneyEnough)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(SilverNotEnoughMsg);
        }
        else
        {
            Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.TransRankWaiting);
            this._requestTransRank();
            this.SetVisible(false);
        }
    }

    /// <summary>
    /// Checks items, then level, then silver, in that order. On success it opens the waiting box
    /// that _receiveBreakOfficerLv later advances, then sends the request and hides.
    /// </summary>
    private void _onConfirmLvBreakButton(GameObject obj)
    {
        if (!this._isItemEnough)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(MaterialNotEnoughMsg);
        }
        else if (!this._isLevelEnough)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(LevelNotEnough);
        }
        else if (!this._isMoneyEnough2)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(SilverNotEnoughMsg);
        }
        else
        {
            Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.BreakOfficerLv);
            this._requestLvBreak();
            this.SetVisible(false);
        }
    }

    /// <summary>
    /// The clicked slot is not used. Any slot opens the same selection panel with all candidates.
    /// </summary>
    private void _onClickOfficerMaterialIcon(OfficerIcon icon)
    {
        this.SelectMUI.SetVisible(true);
        this.SelectMUI.SetAllIcon();
    }

    /// <summary>
    /// Fills the fixed labels once from the string table, with some labels sharing one message. It
    /// then registers the server listeners and click handlers for the panel's whole lifetime.
    /// </summary>
    private void Awake()
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(IDCardMsg, out text);
        this.IDCardTitle.text = text;
        Wars_Values.stringsDic.TryGetValue(DetailMsg, out text);
        this.DetailText.text = text;
        Wars_Values.stringsDic.TryGetValue(PromotionMsg, out text);
        this.UpgradeText.text = text;
        this.UpgradeTitle.text = text;
        this.ConfirmUpgradeButtonText.text = text;
        Wars_Values.stringsDic.TryGetValue(LvBreakMsg, out text);
        this.LvBreakText.text = text;
        Wars_Values.stringsDic.TryGetValue(DetailTitleMsg, out text);
        this.Title.text = text;
        Wars_Values.stringsDic.TryGetValue(SkillfulMsg, out text);
        this.SkillfulText.text = text;
        Wars_Values.stringsDic.TryGetValue(AboardMsg, out text);
        this.AboardText.text = text;
        Wars_Values.stringsDic.TryGetValue(GoShipMsg, out text);
        this.GoShipText.text = text;
        Wars_Values.stringsDic.TryGetValue(MaterialMsg, out text);
        this.MaterialTitle.text = text;
        this.MaterialTitle2.text = text;
        Wars_Values.stringsDic.TryGetValue(SelectMaterialMsg, out text);
        this.SelectMaterialText.text = text;
        Wars_Values.stringsDic.TryGetValue(CostMsg, out text);
        this.CostText.text = text;
        this.CostText2.text = text;
        Wars_Values.stringsDic.TryGetValue(SelectedMsg, out text);
        this.SelectedNumText.text = text;
        Wars_Values.stringsDic.TryGetValue(BreakMsg, out text);
        this.BreakTitle.text = text;
        this.ConfirmLvBreakButtonText.text = text;
        Wars_Values.stringsDic.TryGetValue(MaxLvMsg, out text);
        this.MaxLvTitle.text = text;
        Wars_Values.stringsDic.TryGetValue(LevelMsg, out text);
        this.LevelRequireText2.text = text;
        Wars_Values.stringsDic.TryGetValue(ForMaterialMsg, out text);
        this.ForMaterialText.text = text;
        this._addNetworkEvent();
        this._addDelegate();
    }

    private void OnDestroy()
    {
        this._removeDelegate();
        this._removeNetworkEvent();
    }

    /// <summary>
    /// None is never passed by the code shown. Each of the other three values selects one tab.
    /// </summary>
    public enum ContentType
    {
        None,

        DetailContent,

        UpgradeContent,

        LvBreakContent
    }

    public enum OfficerRank
    {
        None,

        D,

        C,

        B,

        A,

        S,

        Count
    }

    /// <summary>
    /// The order matches the rank index from _setPropertyText: 0 is the lowest grade (C) and 3 the
    /// highest (S).
    /// </summary>
    public enum QualityLevel
    {
        C,

        B,

        A,

        S
    }

    public delegate void PromotionDel();

    /// <summary>
    /// Called when boarding is confirmed, with the officer's ServerID and whether the player chose
    /// to keep skillful.
    /// </summary>
    public delegate void AboardDel(int serverID, bool isKeepSkillful);
}
