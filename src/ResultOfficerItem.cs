/*
 * Fills one officer card on the battle-result screen by looking up the officer in the local
 * player's OfficerDic by dataID. It then sets the icon, rank frame colour, star row, level,
 * experience bar and skill bar. Level and skill are each compared with a cap, and at the cap the
 * bar is full and reads "Max". The experience and skill caps come from config tables read through
 * CfgMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using MsgClass;
using NFLCfg;
public class ResultOfficerItem : MonoBehaviour
{
    public RawImage m_Icon;
    public Image m_KuangImage;
    public Text m_LevelText;
    public Image[] m_StarImages;
    public Image m_ExpPercentImage;
    public Text m_ExpText;
    public Image m_SkillPercentImage;
    public Text m_SkillText;


    public Sprite m_BrightStar;
    public Sprite m_GrayStar;
    /// <summary>
    /// Indexed by RankLimit - 1, so an officer with RankLimit 1 uses the first colour.
    /// </summary>
    public Color[] m_RankColors;

    /// <summary>
    /// 显示一个军官的数据
    /// </summary>
    /// <param name="officerIndex">在军官列表的索引</param>
    public void Show(OfficerSettleInfo officerInfo, int officerIndex)
    {
        WarsOfficerInfo info;
        // TryGetValue leaves info null when the ID is missing, so the card is left unchanged after
        // the error is logged.
        Wars_Values.p_data.OfficerDic.TryGetValue(officerInfo.dataID, out info);
        if (info == null)
        {
            Debug.LogError("can't find the officer in battle result!! ID: " + officerInfo.dataID);
            return;
        }
        m_Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.Item, info.MiniIconID) as Texture;
        m_KuangImage.color = m_RankColors[info.RankLimit - 1];
        // Slots below RankLimit are shown and the rest hidden; among shown slots the first Rank
        // are bright. With RankLimit 5 and Rank 3 in six slots, slots 0–2 are bright, 3–4 gray,
        // and 5 hidden.
        for (int i = 0; i < m_StarImages.Length; i++)
        {
            if (i < info.RankLimit) // 显示
            {
                m_StarImages[i].gameObject.SetActive(true);
                if (i < info.Rank)
                {
                    m_StarImages[i].sprite = m_BrightStar;
                }
                else
                {
                    m_StarImages[i].sprite = m_GrayStar;
                }
            }
            else
            {
                m_StarImages[i].gameObject.SetActive(false);
            }
        }
        // The cap is the LvBreak entry for the current break stage. A level at or above it shows
        // the cap itself, so cap 40 and level 42 display "Lv.40".
        bool isMaxLevel = officerInfo.level >= info.LvBreak[info.NowLvBreak];
        int shownLevel = isMaxLevel ? info.LvBreak[info.NowLvBreak] : officerInfo.level;
        m_LevelText.text = "Lv." + shownLevel;
        if (isMaxLevel)
        {
            m_ExpPercentImage.fillAmount = 1.0f;
            m_ExpText.text = "Max";
        }
        else
        {
            // The experience needed comes from the WarsGrade row keyed by the current level. With
            // 300 of 1200 the bar fills 0.25 and reads "300/1200".
            int expTop = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsGradeCfg>(CfgType.WarsGrade, officerInfo.level).OfficerExp;
            m_ExpPercentImage.fillAmount = (float)officerInfo.exp / expTop;
            m_ExpText.text = officerInfo.exp.ToString() + "/" + expTop;
        }

        // The skill cap is the GlobalSetting entry with key 7, stored as text; int.Parse throws if
        // it is not an integer.
        int skillTop = int.Parse(Singleton<CfgMgr>.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 7).Value);
        bool isMaxSkill = officerInfo.skilful >= skillTop;
        if (isMaxSkill)
        {
            m_SkillPercentImage.fillAmount = 1;
            m_SkillText.text = "Max";
        }
        else
        {
            m_SkillPercentImage.fillAmount = (float)officerInfo.skilful / skillTop;
            m_SkillText.text = officerInfo.skilful.ToString() + "/" + skillTop;
        }
    }
}
