/*
 * Lists the items unlocked at the player's new level and, once closed, starts the tutorial for
 * that level. A level-change callback collects every WarsLvLimit config whose LevelLimit equals
 * the new level and sets _needShow. Update shows the panel only while the main menu panel is
 * active. Closing clears the list and starts GuidePlayManager for the current level. A guide-check
 * callback resumes the tutorial by saved progress, deferring via _needCheckContinue until the menu
 * is active. Static helpers compare the player's level with a config's LevelLimit.
 */
using System.Collections.Generic;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

public class LvLimitPanel : BaseUIClass
{
    public const int ConfirmMsg = 4902;
    public const int LevelLimitMsg = 2176;
    public const int TitleMsg = 2177;
    public GameObject UIBody;
    public GameObject CloseBtn;
    public GameObject ConfirmBtn;
    public Text TitleText;
    public Text ConfirmText;
    public GameObject ReleasedItemProtoType;
    [SerializeField]
    private GuidePlayManager _guidePlayManger;
    [SerializeField]
    private WarGuidePlayManager _warGuidePlayManger;
    /// <summary>
    /// Set when a level change unlocked something; while it is set, CheckGuide and StartWarGuide do
    /// nothing, so the tutorial waits until the panel is closed.
    /// </summary>
    private bool _needShow = false;

    /// <summary>
    /// Remembers a guide check that arrived while the main menu was inactive; Update runs it once
    /// the menu becomes active.
    /// </summary>
    private bool _needCheckContinue = false;
    // Show String & Show Items
    private List<string> _ShowStringList = new List<string>();//這邊是將文字(需要顯示)加入列表
    private List<ReleasedItem> _ShowItemList = new List<ReleasedItem>();//這邊是將道具(需要顯示)加入列表
    #region BaseUIClass
    public override void SetVisible(bool isVisible)
    {
        //如果為true則行動
        if (isVisible)
        {
            Init();
            if (SourceManager3.ins != null)
                SourceManager3.ins.Play2DSound("New_Function");
        }
        UIBody.SetActive(isVisible);
    }
    #endregion

    public void Init()
    {
        // Items are cloned from the prototype only as needed and reused later, and extra ones are
        // hidden. Example: three names with one existing item clone two more; a later call with
        // one name hides the other two.
        while (_ShowItemList.Count < _ShowStringList.Count)
        {
            ReleasedItem item = Instantiate(ReleasedItemProtoType).GetComponent<ReleasedItem>();
            item.gameObject.transform.SetParent(ReleasedItemProtoType.transform.parent);
            item.gameObject.transform.localScale = ReleasedItemProtoType.transform.localScale;
            _ShowItemList.Add(item);
        }
        for (int i = 0; i < _ShowItemList.Count; i++)
        {
            if (i < _ShowStringList.Count)
            {
                _ShowItemList[i].SetContentText(_ShowStringList[i]);
                _ShowItemList[i].gameObject.SetActive(true);
            }
            else
            {
                _ShowItemList[i].gameObject.SetActive(false);
            }
        }
    }

    public bool IsNowInGuide()
    {
        if (_guidePlayManger.IsInGuide() || _warGuidePlayManger.IsInGuide())
            return true;
        return false;
    }

    public void StartGuide()
    {
        if (_guidePlayManger != null)
        {
            _guidePlayManger.StartGuide(Wars_Values.p_data.p_level);
        }
    }

    //開啟指引者並且對外
    public void CheckGuide()
    {
        if (!_needShow)
        {
            _checkContinueGuide();
        }
    }

    public void StartWarGuide()
    {
        if (_warGuidePlayManger != null && !_needShow)
        {
            _warGuidePlayManger.StartGuide(Wars_Values.p_data.p_level);
        }
    }

    //玩家等級是否足夠
    public static bool IsLevelEnough(WarsLvLimitType type) // 這邊有使用Static
    {
        // Looks up the config keyed by the enum's integer value. A player level below LevelLimit
        // fails and shows LevelLimitMsg with the limit substituted in.
        WarsLvLimitCfg cfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsLvLimitCfg>(CfgType.WarsLvLimit, (int)type);
        //若玩家的等級低於道具限制，則顯示需要等級
        if (Wars_Values.p_data.p_level < cfg.LevelLimit)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(GamePlayUtility.StringReplaceDigit(LevelLimitMsg, cfg.LevelLimit.ToString()));
            return false;
        }
        return true;
    }


    //玩家等級是否足夠
    public static bool IsLevelEnoughNoMsg(WarsLvLimitType type)
    {
        // Same test as IsLevelEnough, but without the error message.
        WarsLvLimitCfg cfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsLvLimitCfg>(CfgType.WarsLvLimit, (int)type);
        //若玩家的等級低於道具限制，則顯示需要等級
        if (Wars_Values.p_data.p_level < cfg.LevelLimit)
        {
            return false;
        }
        return true;
    }

    #region delegate functions
    //指引者--start
    void Awake()
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(TitleMsg, out text);
        TitleText.text = text;
        Wars_Values.stringsDic.TryGetValue(ConfirmMsg, out text);
        ConfirmText.text = text;
    }

    void Start()
    {
        AddDelegate();
        // A level change or guide check flagged before this panel started is handled here once and
        // its flag is cleared. A pending level change takes priority and skips the guide check in
        // the same Start.
        if (Wars_Values.p_data.NeedChgHandler)
        {
            _playerLevelChg(Wars_Values.p_data.p_level);
            Wars_Values.p_data.NeedChgHandler = false;
        }
        else
        {
            if (Wars_Values.p_data.NeedCheckGuideHandler)//根據需要決定是否需要檢查指南的事件處理程序
            {
                _checkContinueGuide();
                Wars_Values.p_data.NeedCheckGuideHandler = false;
            }
        }
    }
    //指引者check--end

    void AddDelegate()
    {
        //點擊紅色按鈕關掉指引者的區域
        UGUIListener.Get(CloseBtn).onClick = _onClose;
        //點擊綠色確認後建立指引者區域
        UGUIListener.Get(ConfirmBtn).onClick = _onClose;
        //設定玩家等級改變後處理程序
        Wars_Values.p_data.SetLevelChgCallback(_playerLevelChg);
        //設定指南檢查事件處理程序
        Wars_Values.p_data.SetCheckGuideCallback(_checkContinueGuide);
    }

    void RemoveDelegate()
    {
        UGUIListener.Get(CloseBtn).onClick = null;
        UGUIListener.Get(ConfirmBtn).onClick = null;
        //移除玩家等級改變後處理程序
        Wars_Values.p_data.RemoveLevelChgCallback(_playerLevelChg);
        //移除指南檢查事件處理程序
        Wars_Values.p_data.RemoveCheckGuideCallback(_checkContinueGuide);
    }

    //是否需要顯示
    private void _setNeedShow(bool isShow)
    {
        _needShow = isShow;
    }

    private void _onClose(GameObject obj)
    {
        // SetVisible(false) only hides UIBody; resetting _needShow keeps Update from showing it
        // again.
        SetVisible(false);//設置指引者(指引段落)為false隱藏起來
        _needShow = false;//是否顯示指引者
        // Cleared once the notice is closed, so the next level change starts with an empty list.
        _ShowStringList.Clear();
        StartGuide();//開啟當前等級的指引段落
    }

    // process results of server message
    //依玩家等級找出新解鎖的項目
    private void _playerLevelChg(int level)
    {
        // Every config with a LevelLimit equal to the new level adds its ItemName. Names are
        // appended, so two level changes before a close show both sets.
        Dictionary<int, WarsLvLimitCfg> items = Singleton<CfgMgr>.Instance.GetUniqueDic<WarsLvLimitCfg>(CfgType.WarsLvLimit);
        List<int> keys = new List<int>(items.Keys);
        for (int i = 0; i < keys.Count; ++i)
        {
            //如果item[keys]。LvLimit == level代表與玩家等級相同
            //將內容轉成文字直接加入ShowStringList
            if (items[keys[i]].LevelLimit == level)
                _ShowStringList.Add(items[keys[i]].ItemName);
        }

        //有需要顯示的項目時
        if (_ShowStringList.Count > 0)
            _setNeedShow(true);
    }
    private void _checkContinueGuide()
    {
        // While the main menu panel is inactive the check is postponed for Update; otherwise the
        // tutorial resumes by progress, but only once progress has reached 2.
        if (!UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeSelf)
        {
            _needCheckContinue = true;
        }
        else 
        {
            if (Wars_Values.p_data.progress >= 2 && _guidePlayManger != null)
                _guidePlayManger.CheckAndStartGuideByProgress();
        }
    }

    #endregion delegates functions

    #region ugui functions
    // Update is called once per frame
    void Update()
    {
        // Polling each frame ties the panel to the main menu panel: it is hidden when the menu
        // goes away and shown again when the menu returns while something is still waiting to be
        // shown.
        if (UIBody.activeSelf && !UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeSelf)
            SetVisible(false);
        else if (!UIBody.activeSelf && UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeSelf && _needShow)
        {
            SetVisible(true);
        }
        if (UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeSelf && _needCheckContinue)
        {
            _checkContinueGuide();
            _needCheckContinue = false;
        }
    }
    void OnDestroy()
    {
        RemoveDelegate();
    }
    #endregion ugui functions
}
