/*
 * Fills one reward slot on the battle result screen from a goods type, a money type, an amount and
 * drop info. Show switches the frame sprite, icon size and amount or star widgets between the
 * officer and non-officer layouts. It then loads the icon and text from MoneyCfg, WarsItemCfg or
 * WarsOfficerCfg, depending on the type. It keeps the item text and officer data so that a long
 * press on the frame can show an item tip through TipPanel or an officer picture through
 * BattleResultPanel, and releasing hides them again. Both long-press handlers act only when the
 * money type is MoneyCfgID.None.
 */
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;
public class BattleResultGoodsItem : MonoBehaviour
{
    public RawImage m_Icon;
    public RectTransform m_IconTrans;
    public GameObject m_AmountObj;
    public Text m_AmountValueText;
    public Image m_KuangImage;
    public GameObject m_StarGridObj;
    public Sprite m_KuangNormalSprite;
    public Sprite m_KuangStarSprite;
    public Image[] m_StarImages;
    public Sprite m_BrightStar;
    public Sprite m_GrayStar;
    public Color[] m_StarColors;


    private MoneyCfgID m_MoneyType ;
    private GoodsType m_GoodType = GoodsType.None;
    private string m_ItemName = string.Empty;
    private string m_ItemDesc = string.Empty;
    private string m_ItemIcon = string.Empty;
    private WarsOfficerInfo m_OfficerData;

    void Start()
    {
        UGUIListener.Get(m_KuangImage.gameObject).onLongPress=_longPressRewardIcon;
        UGUIListener.Get(m_KuangImage.gameObject).onLongPressUp=_longPressUpRewardIcon;
    }

    void OnDestroy()
    {
        UGUIListener.Get(m_KuangImage.gameObject).onLongPress=null;
        UGUIListener.Get(m_KuangImage.gameObject).onLongPressUp=null;        
    }

    public void Show(GoodsType goodType, MoneyCfgID moneyType,int chgMoneyValue,MsgClass.DropGoodsInfo goodsInfo)
    {
        gameObject.SetActive(true);
        m_GoodType = goodType;
        m_MoneyType = moneyType;
        // Officers use the star frame with a 108x108 icon and no amount label; every other type
        // uses the normal frame, a 128x128 icon and the amount label.
        if(goodType!=GoodsType.OFFICER)
        {
            m_AmountObj.SetActive(true);
            m_StarGridObj.SetActive(false);
            m_KuangImage.sprite = m_KuangNormalSprite;
            m_IconTrans.sizeDelta=new Vector2(128f,128f);
        }
        else
        {
            m_AmountObj.SetActive(false);
            m_StarGridObj.SetActive(true);
            m_KuangImage.sprite = m_KuangStarSprite;
            m_IconTrans.sizeDelta=new Vector2(108f,108f);
        }

        switch(goodType)
        {
        case GoodsType.None:                                                        //经验
            // Only PartGoldExp and PartNormalExp are accepted here; any other money type is logged
            // as an error and leaves the icon and amount as they were.
            if (moneyType == MoneyCfgID.PartGoldExp || moneyType == MoneyCfgID.PartNormalExp)
            {

                string icon = CfgMgr.Instance.GetFromUniqueDic<MoneyCfg>(CfgType.Money, (int)moneyType).RewardIconName;
                m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, icon) as Texture;
                m_AmountValueText.text = chgMoneyValue.ToString();
            }
            else
            {
                Debug.LogError("错误");
            }
            break;
        case GoodsType.NORMAL_MONEY:
            string iconF = CfgMgr.Instance.GetFromUniqueDic<MoneyCfg>(CfgType.Money, (int)moneyType).RewardIconName;
            m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, iconF) as Texture;
            m_AmountValueText.text = chgMoneyValue.ToString();
            break;
        case GoodsType.MEDAL:
            string iconM = CfgMgr.Instance.GetFromUniqueDic<MoneyCfg>(CfgType.Money, (int)moneyType).RewardIconName;
            m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, iconM) as Texture;
            // The medal cap is read from GlobalSetting key 4 and parsed with int.Parse, which
            // throws if the value is not numeric.
            int maxMedalNum = int.Parse(CfgMgr.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 4).Value);
            // When no medals were gained and the player is already at or above the cap, the amount
            // reads MAX and Show returns at once. For example, with a cap of 100, p_Medal 100 and
            // a change of 0, it shows MAX.
            if (chgMoneyValue == 0 && Wars_Values.p_data.p_Medal>=maxMedalNum)
            {
                m_AmountValueText.text = "MAX";
                return;
            }
            m_AmountValueText.text = chgMoneyValue.ToString();

            break;
        case GoodsType.ITEM:
            // The name, icon and description are kept for the long-press tip; goodsInfo must be
            // non-null for ITEM and OFFICER, since its goodsID is read directly.
            ItemInfo itemInfo = CfgMgr.Instance.GetFromUniqueDic<WarsItemCfg>(CfgType.WarsItem, goodsInfo.goodsID).ItemData;
            m_ItemName = itemInfo.ItemName;
            m_ItemIcon = itemInfo.IconID;
            m_ItemDesc = itemInfo.Description;
            m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, m_ItemIcon) as Texture;
            m_AmountValueText.text = goodsInfo.goodsNum.ToString();
            break;
        case GoodsType.OFFICER:
            m_OfficerData = CfgMgr.Instance.GetFromUniqueDic<WarsOfficerCfg>(CfgType.WarsOfficer, goodsInfo.goodsID).OfficerData;
            int rank = m_OfficerData.Rank;
            int maxStarNum = m_OfficerData.RankLimit;
            // The frame color is chosen by RankLimit, so RankLimit must be between 1 and
            // m_StarColors.Length; for example, RankLimit 3 uses m_StarColors[2].
            m_KuangImage.color = m_StarColors[maxStarNum - 1];
            // The first RankLimit stars are shown, with the first Rank of them bright and the rest
            // gray, and stars beyond RankLimit are hidden. For example, Rank 2 with RankLimit 4
            // shows two bright stars and two gray ones.
            for (int i = 0; i < m_StarImages.Length; i++)
            {
               if(i<maxStarNum)
               {
                    m_StarImages[i].gameObject.SetActive(true);
                    m_StarImages[i].sprite = i < rank ? m_BrightStar : m_GrayStar;
               }
               else
               {
                     m_StarImages[i].gameObject.SetActive(false);
               }
            }

            m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, m_OfficerData.MiniIconID) as Texture;

            break;
        default:
            Debug.LogError("错误");
            break;
        }
    }

    /// <summary>
    /// Only item and officer rewards respond, and only when m_MoneyType is None. A long press shows
    /// the item tip at the icon's RectTransform, or asks BattleResultPanel for the officer's
    /// half-body picture.
    /// </summary>
    void _longPressRewardIcon(GameObject ob)
    {
        if(m_MoneyType!=MoneyCfgID.None)
            return;
        if(m_GoodType==GoodsType.ITEM)
        {
            RectTransform rect = m_Icon.transform as RectTransform;
            TipPanel.Instance.SetItemInfo(m_ItemName,m_ItemDesc,m_ItemIcon,rect);
        }
        else if(m_GoodType==GoodsType.OFFICER)
        {
            UIManager.ins.GetCompByName<BattleResultPanel>("BattleResultPanel").ShowOfficerHalfBodyPic(m_OfficerData);
        }
    }

    /// <summary>
    /// Mirrors _longPressRewardIcon under the same checks, hiding whatever that handler showed.
    /// </summary>
    void _longPressUpRewardIcon(GameObject ob)
    {
        if(m_MoneyType!=MoneyCfgID.None)
            return;
        if(m_GoodType==GoodsType.ITEM)
        {
            TipPanel.Instance.SetVisible(false);
        }
        else if(m_GoodType==GoodsType.OFFICER)
        {
            UIManager.ins.GetCompByName<BattleResultPanel>("BattleResultPanel").HideOfficerHalfBodyPic();
        }

    }
}
