/*
 * Fills one half of a battle-result scoreboard row from a PlayerResultInfo, with the caller
 * choosing the left or right half through isShowLeft. A null info hides that half and does nothing
 * else. Otherwise both halves get the same alternating stripe, the row is highlighted when it
 * belongs to the local player, and the chosen half shows the name, ship, damage, sunk ratio,
 * score, optional MVP badge and place. Mission mode replaces the score with "--". The two branches
 * are mirror copies that write to the Left* or Right* fields respectively.
 */
using UnityEngine;
using UnityEngine.UI;


public class ResultMemberItem : MonoBehaviour
{

    /// <summary>
    /// Indexed by shipType - 1, so ship types are expected to start at 1: type 1 uses entry 0.
    /// </summary>
    public UnityEngine.UI.Image[] m_ShipTypesImageList;

    public GameObject m_LeftObj;
    public GameObject m_RightObj;
    public GameObject m_CurPlayerSelectBK;
    public Image m_LeftNumIcon;
    public Text m_LeftNum;
    public Text m_LeftPlayerName;
    public Text m_LeftShipTypeName;
    public Image m_LeftShipIcon;
    public Text m_LeftHurtValue;
    public Text m_LeftKill;
    public Text m_LeftScore;
    public Image m_LeftMvpImage;
    /// <summary>
    /// Indexed by the mvpIndex argument of Show, shared by both halves.
    /// </summary>
    public Image[] m_MvpImages;
    public GameObject m_LeftBlackBK;
    public Image m_RightNumIcon;
    public Text m_RightNum;
    public Text m_RightPlayerName;
    public Text m_RightShipTypeNme;
    public Image m_RightShipIcon;
    public Text m_RightHurtValue;
    public Text m_RightKill;
    public Text m_RightScore;
    public Image m_RightMvpImage;
    public GameObject m_RightBlackBK;

    public Image[] m_NumIconList;

    //是否显示关卡模式
    public void Show(bool isMission, BattleResultPanel.PlayerResultInfo info, bool isShowLeft, int rowIndex,bool isShowMvp = false, int mvpIndex = 0)
    {
        // A null entry only hides the requested half and returns before the stripe or highlight is
        // touched, so the other half keeps whatever it showed.
        if (info == null)
        {
            if (isShowLeft)
            {
                m_LeftObj.SetActive(false);
            }
            else
            {
                m_RightObj.SetActive(false);
            }
            return;
        }

        string playerName = info.startInfo.playerName;
        // The ship type comes from the ship-class lookup and picks the icon below; the same lookup
        // is repeated for the ship name.
        int shipType = Wars_Values.ShipInfo(info.startInfo.shipInfo.shipClass).type;
        int damageToken = info.overInfo.battleInfo.damageToken;
        int shipSunk = info.overInfo.battleInfo.shipSunk;
        // Shown next to shipSunk as "shipSunk/beSunked", so 3 and 1 display as "3/1".
        int beSunked = info.overInfo.battleInfo.beSunked;
        //战场评价 分数
        float battleGrade = info.overInfo.battleInfo.battleGrade;
        // Odd-numbered rows get the darker background on both sides, giving alternating stripes;
        // rowIndex is zero-based.
        m_LeftBlackBK.SetActive(rowIndex % 2 == 1);
        m_RightBlackBK.SetActive(rowIndex % 2 == 1);
        // 如果是自己那么高亮显示
        if (info.startInfo.playerID == Wars_Values.p_data.id)
        {
            m_CurPlayerSelectBK.SetActive(true);
        }
        if (isShowLeft)
        {
            m_LeftObj.SetActive(true);
            m_LeftPlayerName.text = Singleton<CommonFunc>.Instance.GetShortName(playerName);
            m_LeftShipTypeName.text = Singleton<CommonFunc>.Instance.GetShortName(Wars_Values.ShipInfo(info.startInfo.shipInfo.shipClass).objectName);
            // An out-of-range type, such as 0 or one above the list length, throws here.
            m_LeftShipIcon.sprite = m_ShipTypesImageList[shipType - 1].sprite;
            m_LeftHurtValue.text = damageToken.ToString();
            m_LeftKill.text = shipSunk.ToString() + "/" + beSunked.ToString();
            // In mission mode there is no battle grade to show, so the score column is a fixed
            // "--".
            if (isMission)
            {
                m_LeftScore.text = "--";
            }
            else
            {

                // "F1" rounds to one decimal, so a grade of 87.46 displays as "87.5".
                m_LeftScore.text = battleGrade.ToString("F1");
            }

            // 如果是MVP的话显示
            if (isShowMvp)
            {
                m_LeftMvpImage.gameObject.SetActive(true);
                // mvpIndex is only read when isShowMvp is true; its default of 0 picks the first
                // badge sprite.
                m_LeftMvpImage.sprite = m_MvpImages[mvpIndex].sprite;
            }
            else
            {
                m_LeftMvpImage.gameObject.SetActive(false);
            }

            // The top three places (rowIndex 0 to 2) use icon sprites from m_NumIconList, which needs
            // at least three entries; later places show plain text.
            if (rowIndex < 3)
            {
                m_LeftNum.gameObject.SetActive(false);
                m_LeftNumIcon.gameObject.SetActive(true);
                m_LeftNumIcon.sprite = m_NumIconList[rowIndex].sprite;
            }
            else
            {
                m_LeftNumIcon.gameObject.SetActive(false);
                m_LeftNum.gameObject.SetActive(true);
                // Text is one-based, so rowIndex 3 displays as "4".
                m_LeftNum.text = (rowIndex + 1).ToString();
            }

        }
        else
        {
            // Same steps as the left branch, writing to the Right* fields instead.
            m_RightObj.SetActive(true);
            m_RightPlayerName.text = Singleton<CommonFunc>.Instance.GetShortName(playerName);
            m_RightShipTypeNme.text = Singleton<CommonFunc>.Instance.GetShortName(Wars_Values.ShipInfo(info.startInfo.shipInfo.shipClass).objectName);
            m_RightShipIcon.sprite = m_ShipTypesImageList[shipType - 1].sprite;
            m_RightHurtValue.text = damageToken.ToString();
            m_RightKill.text = shipSunk.ToString() + "/" + beSunked.ToString();
            if (isMission)
            {
                m_RightScore.text = "--";
            }
            else
            {
                m_RightScore.text = battleGrade.ToString("F1");
            }
            // 如果是MVP的话显示
            if (isShowMvp)
            {
                m_RightMvpImage.gameObject.SetActive(true);
                m_RightMvpImage.sprite = m_MvpImages[mvpIndex].sprite;
            }
            else
            {
                m_RightMvpImage.gameObject.SetActive(false);
            }
            // Same top-three rule as the left half: rowIndex 0 shows the first icon, while
            // rowIndex 5 shows the text "6".
            if (rowIndex < 3)
            {
                m_RightNum.gameObject.SetActive(false);
                m_RightNumIcon.gameObject.SetActive(true);
                m_RightNumIcon.sprite = m_NumIconList[rowIndex].sprite;
            }
            else
            {
                m_RightNumIcon.gameObject.SetActive(false);
                m_RightNum.gameObject.SetActive(true);
                m_RightNum.text = (rowIndex + 1).ToString();
            }

        }
    }
}
