/*
 * Draws one row of the statistics list, with a friendly column on the left and an enemy column on
 * the right. Each call to Show fills one column only, so the panel calls it twice on the same row
 * to fill both sides. A column that is never filled keeps whatever active state the prefab gave
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStatisticsItem : MonoBehaviour
{
    public Image[] m_ShipTypesImageList;

    public GameObject m_LeftObj;     //己方
    public GameObject m_RightObj;    //敌方

    public Text m_LeftPlayerName;      //人名
    public Image m_LeftShipIcon;       //船类型
    public Text m_LeftShipName;          //船名
    public Text m_LeftKill;            //击沉数
    public GameObject m_LeftBlackBK;       //灰色背景

    public Text m_RightPlayerName;
    public Image m_RightShipIcon;
    public Text m_RightShipName;
    public Text m_RightKill;

    public GameObject m_RightBlackBK;

    /// <summary>
    /// rowIndex is zero-based; odd rows get the grey background on both sides, giving alternating
    /// stripes.
    /// </summary>
    public void Show(MsgClass.Ans_PlayerBattleInfo info, bool isShowLeft, int rowIndex)
    {
        string playerName = info.playerName;

        // The ship type from the class table is one-based. Type 1 picks m_ShipTypesImageList[0],
        // so the list needs an entry for every type that can occur.
        int shipTypesId = Wars_Values.ShipInfo(info.shipInfo.shipClass).type;

        m_LeftBlackBK.SetActive(rowIndex % 2 == 1);
        m_RightBlackBK.SetActive(rowIndex % 2 == 1);
        // The display name comes from a dictionary keyed by ship class, so a class missing from
        // typesShipNameDic fails here before either column is touched.
        string shipTypesName = Wars_Values.typesShipNameDic[info.shipInfo.shipClass];
        if (isShowLeft)
        {
            m_LeftObj.SetActive(true);

            m_LeftPlayerName.text = playerName;
            m_LeftShipIcon.sprite = m_ShipTypesImageList[shipTypesId - 1].sprite;
            m_LeftShipName.text = shipTypesName;
            m_LeftKill.text = info.battleData.shipSunk.ToString();
        }
        else
        {
            m_RightObj.SetActive(true);

            m_RightPlayerName.text = playerName;
            m_RightShipIcon.sprite = m_ShipTypesImageList[shipTypesId - 1].sprite;
            m_RightShipName.text = shipTypesName;
            m_RightKill.text = info.battleData.shipSunk.ToString();
        }
    }
}
