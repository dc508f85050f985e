/*
 * Builds the end-of-battle screen from the server's battle-over message. The handler stores the
 * new medal total, makes the panel visible and fills three grids: team rows (start info joined to
 * end data by seat), reward tiles, and officer results. Every grid is emptied and refilled on each
 * message, so a later message replaces the earlier screen. The close button loads the Menu scene.
 */
using System.Collections.Generic;
using MsgClass;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's result, shown when the server ends the battle: victory, defeat or draw, a row per
/// placing with both teams side by side (by damage dealt), a tile per reward and the officers of the
/// player's ship after the battle. Closing it returns to the lobby.
/// </summary>
public class BattleResultPanel : BaseUIClass
{
    /// <summary>A ship's player as the battle started, and its battle data at the end.</summary>
    public class PlayerResultInfo
    {
        public Ans_PlayerBattleInfo startInfo;
        public PlayerOverInfo overInfo;
    }

    public Text m_TitleText;
    public Transform m_MemberGrid;
    public GameObject m_MemberItemPrefab;
    public Transform m_GoodsGrid;
    public GameObject m_GoodsItemPrefab;
    public Transform m_OfficerGrid;
    public GameObject m_OfficerItemPrefab;
    public OfficerIcon m_OfficerHalfBodyPic;
    public GameObject m_CloseBtn;

    private void Awake()
    {
        EventClass.AddListener(SToCEventCode.StoC_BattleOver, _receiveBattleOver);
        UGUIListener.Get(m_CloseBtn).onClick = OnClickClose;
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.StoC_BattleOver, _receiveBattleOver);
        UGUIListener.Get(m_CloseBtn).onClick = null;
    }

    private void _receiveBattleOver(SessionData sd)
    {
        Ans_BattleOver msg = sd.getData<Ans_BattleOver>();
        // The player's medal total is replaced by the server's figure, not added to.
        Wars_Values.p_data.p_Medal = msg.medalTotal;
        SetVisible(true);
        Show(msg);
    }

    private void Show(Ans_BattleOver msg)
    {
        // Needs start info stored for msg.battleID and the local player in its list; a missing key
        // throws, and a missing player makes Find return null before team is read.
        List<Ans_PlayerBattleInfo> ships = ReceiveDataHandler.battleStartInfoDic[msg.battleID].psInfoList;
        int ownTeam = ships.Find(t => t.playerID == Wars_Values.p_data.id).team;
        // Picks one of three string ids: a negative winTeam gives 2305, winTeam equal to ownTeam
        // gives 2303, any other gives 2304; with ownTeam 1 and winTeam 2 the title uses 2304.
        m_TitleText.text = Wars_Values.stringsDic[msg.winTeam < 0 ? 2305 : (msg.winTeam == ownTeam ? 2303 : 2304)];

        List<PlayerResultInfo> own = new List<PlayerResultInfo>();
        List<PlayerResultInfo> enemies = new List<PlayerResultInfo>();
        foreach (PlayerOverInfo over in msg.overInfoList)
        {
            // Each end entry finds its start entry by seatID, and that start entry's team decides
            // which side it joins.
            PlayerResultInfo info = new PlayerResultInfo { startInfo = ships.Find(t => t.seatID == over.seatID), overInfo = over };
            (info.startInfo.team == ownTeam ? own : enemies).Add(info);
        }
        // Comparing y to x sorts highest damageToken first: damages 120, 300, 50 become 300, 120,
        // 50, so a row's index is its placing.
        own.Sort((x, y) => y.overInfo.battleInfo.damageToken.CompareTo(x.overInfo.battleInfo.damageToken));
        enemies.Sort((x, y) => y.overInfo.battleInfo.damageToken.CompareTo(x.overInfo.battleInfo.damageToken));
        bool isMission = Wars_Values.CombatData.battleType == 1;
        // One row per placing on the larger side: with 3 own and 2 enemy players there are 3 rows,
        // and the third row's enemy half gets null.
        int rows = own.Count > enemies.Count ? own.Count : enemies.Count;
        List<GameObject> members = NewItems(m_MemberGrid, m_MemberItemPrefab, rows);
        for (int i = 0; i < rows; i++)
        {
            ResultMemberItem item = members[i].GetComponent<ResultMemberItem>();
            // Each row item is shown twice, once per side; the last argument is 0 for the side
            // whose team equals winTeam and 1 for the other, so when winTeam matches neither team
            // the own side gets 1 and enemies 0.
            item.Show(isMission, i < own.Count ? own[i] : null, true, i, i == 0, ownTeam == msg.winTeam ? 0 : 1);
            item.Show(isMission, i < enemies.Count ? enemies[i] : null, false, i, i == 0, ownTeam == msg.winTeam ? 1 : 0);
        }

        // Three fixed tiles (exp, normal money, medal) come first, then one per item, then one per
        // officer: with 2 items and 1 officer there are 6 tiles and the officer is at index 5.
        int goodsCount = 3 + msg.items.Count + msg.officers.Count;
        List<GameObject> goods = NewItems(m_GoodsGrid, m_GoodsItemPrefab, goodsCount);
        goods[0].GetComponent<BattleResultGoodsItem>().Show(GoodsType.None, MoneyCfgID.PartNormalExp, msg.exp, null);
        goods[1].GetComponent<BattleResultGoodsItem>().Show(GoodsType.NORMAL_MONEY, MoneyCfgID.NormalMoney, msg.moneyN, null);
        goods[2].GetComponent<BattleResultGoodsItem>().Show(GoodsType.MEDAL, MoneyCfgID.Medal, msg.medal, null);
        for (int i = 0; i < msg.items.Count; i++)
        {
            goods[3 + i].GetComponent<BattleResultGoodsItem>().Show(GoodsType.ITEM, MoneyCfgID.None, 0, msg.items[i]);
        }
        for (int i = 0; i < msg.officers.Count; i++)
        {
            goods[3 + msg.items.Count + i].GetComponent<BattleResultGoodsItem>().Show(GoodsType.OFFICER, MoneyCfgID.None, 0, msg.officers[i]);
        }

        List<GameObject> officers = NewItems(m_OfficerGrid, m_OfficerItemPrefab, msg.officerSettles.Count);
        for (int i = 0; i < msg.officerSettles.Count; i++)
        {
            officers[i].GetComponent<ResultOfficerItem>().Show(msg.officerSettles[i], i);
        }
    }

    /// <summary>Empties the grid and fills it with count copies of the prefab.</summary>
    private static List<GameObject> NewItems(Transform grid, GameObject prefab, int count)
    {
        // Children are removed from the last index down with DestroyImmediate, so indices stay
        // valid and the grid is empty before copies are added; a count of zero leaves it empty.
        for (int i = grid.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(grid.GetChild(i).gameObject);
        }
        List<GameObject> items = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject item = (GameObject)GameObject.Instantiate(prefab);
            item.name = prefab.name + i;
            item.transform.SetParent(grid);
            Singleton<CommonFunc>.Instance.NormalizeTrans(item.GetComponent<RectTransform>());
            item.SetActive(true);
            items.Add(item);
        }
        return items;
    }

    /// <summary>A long press on an officer reward shows the officer.</summary>
    public void ShowOfficerHalfBodyPic(WarsOfficerInfo officer)
    {
        m_OfficerHalfBodyPic.SetItem(officer);
    }

    public void HideOfficerHalfBodyPic()
    {
        m_OfficerHalfBodyPic.Init();
    }

    private void OnClickClose(GameObject obj)
    {
        ChangeScenePanel.ChangeScene("Menu");
    }
}
