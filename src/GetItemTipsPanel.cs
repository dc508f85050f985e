/*
 * Shows a popup of goods the server reports as received. The network handler merges incoming goods
 * into two pending dictionaries and opens the panel if at least one listed type arrived. Items and
 * officers are keyed by goods ID, while currencies and the other listed types are keyed by goods
 * type. Opening calls Init, which grows a pool of icon copies made from the prototype, fills them
 * from both dictionaries and then empties the dictionaries. Left and right arrows are used only
 * for more than five entries, and scrollbar moves toggle them at either end; listeners are added
 * in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetItemTipsPanel : BaseUIClass
{
    public GameObject UIBody;
    public GameObject CloseBtn;
    public Text TitleText;
    public Text ContinueText;
    public Text InventoryText;
    public GameObject ItemIconProtoType;
    public GameObject LeftButton;
    public GameObject RightButton;
    public Scrollbar ContentScrollBar;

    //StringManager number
    public const int InventoryMsg = 2210;
    public const int TitleMsg = 2235;
    public const int ContinueMsg = 4902;

    /// <summary>
    /// Arrow threshold: with 4 ID entries and 2 type entries the total is 6, which is more than 5,
    /// so the right arrow is shown.
    /// </summary>
    public const int OnePageItem = 5;
    private bool _needArrow;
    private Dictionary<int, MsgClass.GoodsInfo> _showGoodsDicByID = new Dictionary<int, MsgClass.GoodsInfo>();
    private Dictionary<int, MsgClass.GoodsInfo> _showGoodsDicByType = new Dictionary<int, MsgClass.GoodsInfo>();
    private List<AttachmentIcon> _NowItemList = new List<AttachmentIcon>();

    /// <summary>
    /// Init runs before the body is activated, so icons are filled when the panel appears; hiding
    /// leaves the icons and pending data untouched.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            Init();
            if (SourceManager3.ins != null)
                SourceManager3.ins.Play2DSound("UI_Open_box");
        }
        UIBody.SetActive(isVisible);
    }

    public void Init()
    {
        // The scroll position is not reset here, so the left arrow starts hidden and the scrollbar
        // callback shows it again once the bar moves off zero.
        LeftButton.SetActive(false);
        if (_showGoodsDicByID.Count + _showGoodsDicByType.Count > OnePageItem)
        {
            _needArrow = true;
            RightButton.SetActive(true);
        }
        else
        {
            _needArrow = false;
            RightButton.SetActive(false);
        }
        // The pool only grows: icons left over from a larger earlier batch stay in the list and
        // only get their own Init call below.
        while (_NowItemList.Count < (_showGoodsDicByID.Count + _showGoodsDicByType.Count))
        {
            AttachmentIcon icon = Instantiate(ItemIconProtoType).GetComponent<AttachmentIcon>();
            icon.gameObject.transform.SetParent(ItemIconProtoType.transform.parent);
            icon.gameObject.transform.localScale = ItemIconProtoType.transform.localScale;
            _NowItemList.Add(icon);
        }
        for (int i = 0; i < _NowItemList.Count; i++)
        {
            _NowItemList[i].Init();
        }

        // ID entries fill the first slots and type entries follow, so the indices stay contiguous
        // from zero.
        int attachmentCount = 0;
        foreach (KeyValuePair<int, MsgClass.GoodsInfo> keyValue in _showGoodsDicByID)
        {
            _NowItemList[attachmentCount].SetItemInfo(keyValue.Value.goodsID, (NFLCfg.GoodsType)keyValue.Value.goodsType, keyValue.Value.goodsNum.ToString());
            attachmentCount++;
        }
        foreach (KeyValuePair<int, MsgClass.GoodsInfo> keyValue in _showGoodsDicByType)
        {
            _NowItemList[attachmentCount].SetItemInfo(keyValue.Value.goodsID, (NFLCfg.GoodsType)keyValue.Value.goodsType, keyValue.Value.goodsNum.ToString());
            attachmentCount++;
        }
        // Clearing after filling means each batch is shown once and the next notification starts
        // from empty dictionaries.
        _showGoodsDicByID.Clear();
        _showGoodsDicByType.Clear();
    }
    private void _addNetworkEvent()
    {
        EventClass.AddListener((SToCEventCode)NFConst.eServerToNormalScene.eSTCEC_NotifyShowGetGoods, _receiveNotifyShowGetGoods);
    }
    private void _removeNetworkEvent()
    {
        EventClass.RemoveListener((SToCEventCode)NFConst.eServerToNormalScene.eSTCEC_NotifyShowGetGoods, _receiveNotifyShowGetGoods);
    }

    private void _addDelegate()
    {
        // onClick is assigned rather than added, so removal sets it back to null.
        UGUIListener.Get(CloseBtn).onClick = _onClose;
        ContentScrollBar.onValueChanged.AddListener(_onScrollBarChange);
    }
    private void _removeDelegate()
    {
        UGUIListener.Get(CloseBtn).onClick = null;
        ContentScrollBar.onValueChanged.RemoveListener(_onScrollBarChange);
    }
    void _receiveNotifyShowGetGoods(SessionData sd)
    {
        // A null payload is logged and ignored, so the panel stays as it was.
        MsgClass.Ans_NotifyShowGetGoods data = sd.getData<MsgClass.Ans_NotifyShowGetGoods>();
        if (data == null)
        {
            Debug.LogWarning("The _receiveNotifyShowGetGoods data is null!!");
            return;
        }

        // 只要有獲得物就應該彈框
        // 如果沒有可顯示的獲得物，就不顯示
        bool CanOpenTips = false;

        List<MsgClass.GoodsInfo> goodsList =  data.goodsInfo;

        for (int i = 0; i < goodsList.Count; i++)
        {
            // Goods types not listed in any case are skipped: they are not shown and do not open
            // the panel.
            switch ((NFLCfg.GoodsType)goodsList[i].goodsType)
            {
                // 調查道具和軍官用ID來判斷是否是相同物
                case NFLCfg.GoodsType.ITEM:
                case NFLCfg.GoodsType.OFFICER:
                    CanOpenTips = true;
                    if (!_showGoodsDicByID.ContainsKey(goodsList[i].goodsID))
                    {
                        _showGoodsDicByID.Add(goodsList[i].goodsID, goodsList[i]);
                    }
                    else
                    {
                        // Repeats add to the first stored object, e.g. two ITEM entries with
                        // goodsID 7 and counts 2 and 3 become one entry with count 5.
                        _showGoodsDicByID[goodsList[i].goodsID].goodsNum += goodsList[i].goodsNum;
                    }
                    break;
                // 其他類型物品用type來判斷
                case NFLCfg.GoodsType.GOLD_MONEY:
                case NFLCfg.GoodsType.NORMAL_MONEY:
                case NFLCfg.GoodsType.VIP:
                case NFLCfg.GoodsType.FUEL:
                case NFLCfg.GoodsType.MEDAL:
                case NFLCfg.GoodsType.SPEAKER:
                case NFLCfg.GoodsType.Recruit:
                    CanOpenTips = true;
                    if (!_showGoodsDicByType.ContainsKey(goodsList[i].goodsType))
                    {
                        _showGoodsDicByType.Add(goodsList[i].goodsType, goodsList[i]);
                    }
                    else
                    {
                        // Entries of the same type merge whatever their goodsID, e.g. two FUEL
                        // entries become one icon carrying the first entry's ID.
                        _showGoodsDicByType[goodsList[i].goodsType].goodsNum += goodsList[i].goodsNum;
                    }
                    break;
            }
        }

        // 有任何可顯示的獲得物，就開啟
        if (CanOpenTips)
            SetVisible(true);
    }
    private void _onClose(GameObject obj)
    {
        SetVisible(false);
        if (SourceManager3.ins != null)
            SourceManager3.ins.Play2DSound("UI_Close_box");
    }
    private void _onScrollBarChange(float barValue)
    {
        // With five or fewer entries both arrows stay hidden as Init left them.
        if (!_needArrow)
        {
            return;
        }
        // A small tolerance is used instead of exact float equality; at 0 only the right arrow
        // shows, at 1 only the left, and at 0.5 both.
        if (barValue <= 0.0001f)
        {
            if (LeftButton.activeSelf)
            {
                LeftButton.SetActive(false);
            }
        }
        else
        {
            if (!LeftButton.activeSelf)
            {
                LeftButton.SetActive(true);
            }
        }

        if (Mathf.Abs(1f - barValue) <= 0.0001f)
        {
            if (RightButton.activeSelf)
            {
                RightButton.SetActive(false);
            }
        }
        else
        {
            if (!RightButton.activeSelf)
            {
                RightButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Labels are looked up by string number; if a key is missing, that label keeps the text set in
    /// the scene.
    /// </summary>
    private void Awake()
    {
        string temp;
        if (Wars_Values.stringsDic.TryGetValue(TitleMsg, out temp))
        {
            TitleText.text = temp;
        }
        if (Wars_Values.stringsDic.TryGetValue(ContinueMsg, out temp))
        {
            ContinueText.text = temp;
        }
        if (Wars_Values.stringsDic.TryGetValue(InventoryMsg, out temp))
        {
            InventoryText.text = temp;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The network listener is registered only after Start, so notifications arriving before
        // then are not handled by this panel.
        _addDelegate();
        _addNetworkEvent();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        _removeDelegate();
        _removeNetworkEvent();
    }
}
