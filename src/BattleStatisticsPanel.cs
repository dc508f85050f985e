/*
 * Builds the in-battle scoreboard. Each time the panel is shown, it destroys the old rows and
 * builds one row per seat position, with friendly players on the left and enemies on the right,
 * each side sorted by seat. The local player's team is found by matching its ID in the current
 * battle's start info. Win-condition texts are filled once per panel instance from the mission
 * config or the multi-player PvP config. The capture-point detail is shown only when the scene has
 * capture points.
 */
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BattleStatisticsPanel : BaseUIClass
{
    //列表
    public Transform m_GridTrans;
    public GameObject m_ItemPrefab;
    //空白关闭
    public GameObject m_OtherClickBK;
    public Text[] m_ConditionTextList;

    public GameObject pointsDetail;

    private bool m_IsShowedWinCondition;

    private void Awake()
    {
        AddDelegate();
    }


    void AddDelegate()
    {
        UGUIListener.Get(m_OtherClickBK).onClick = OnClickOtherBK;
    }


    void RemoveDelegate()
    {
        UGUIListener.Get(m_OtherClickBK).onClick = null;
    }
    void OnDestroy()
    {
        RemoveDelegate();
    }


    /// <summary>
    /// Showing rebuilds the list through Init on every call, so the rows reflect the moment the
    /// panel was opened. Hiding only deactivates it.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            gameObject.SetActive(true);
            Init();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnClickOtherBK(GameObject obj)
    {
        SetVisible(false);
    }

    void Init()
    {
        //显示列表
        InitShow();
    }

    void InitShow()
    {
        //红蓝获取
        int ownTeamId = ReceiveDataHandler.battleStartInfoDic[ReceiveDataHandler.currentBattleID].psInfoList.Find(t => t.playerID == Wars_Values.p_data.id).team;

        var ownPlayers = ReceiveDataHandler.battleStartInfoDic[ReceiveDataHandler.currentBattleID].psInfoList.FindAll(t => t.team == ownTeamId);
        ownPlayers.Sort((x, y) => { return x.seatID.CompareTo(y.seatID); });

        var enemyPlayers = ReceiveDataHandler.battleStartInfoDic[ReceiveDataHandler.currentBattleID].psInfoList.FindAll(t => t.team != ownTeamId);
        enemyPlayers.Sort((x, y) => { return x.seatID.CompareTo(y.seatID); });

        // Children are destroyed immediately and from the last index down, so each GetChild(i)
        // still points at a remaining child and old rows do not linger beside the new ones.
        for (int i = m_GridTrans.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(m_GridTrans.GetChild(i).gameObject);
        }
        int ownCount = ownPlayers.Count;
        int enemyCount = enemyPlayers.Count;
        // The row count is the larger side. With 5 friends and 3 enemies there are 5 rows, and
        // rows 3 and 4 fill only the left column.
        int count = ownCount > enemyCount ? ownCount : enemyCount;

        List<GameObject> battleItemList = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(m_ItemPrefab);
            item.transform.SetParent(m_GridTrans);
            Singleton<CommonFunc>.Instance.NormalizeTrans(item.GetComponent<RectTransform>());
            battleItemList.Add(item);
        }

        // The friendly pass and the enemy pass use the same row index i, so the seat-sorted friend
        // and enemy at position i share a row and its stripe.
        for (int i = 0; i < battleItemList.Count; i++)
        {
            if (i < ownPlayers.Count)
            {
                battleItemList[i].SetActive(true);
                battleItemList[i].GetComponent<BattleStatisticsItem>().Show(ownPlayers[i], true, i);
            }
        }

        for (int i = 0; i < battleItemList.Count; i++)
        {
            if (i < enemyPlayers.Count)
            {
                battleItemList[i].SetActive(true);
                battleItemList[i].GetComponent<BattleStatisticsItem>().Show(enemyPlayers[i], false, i);
            }
        }
        ownPlayers = null;
        enemyPlayers = null;

        // The flag is never cleared in this class, so condition texts are written only on the
        // first opening. m_ConditionTextList must hold at least as many entries as the config
        // lists.
        if (m_IsShowedWinCondition == false)
        {
            m_IsShowedWinCondition = true;
            // Mission battles read their conditions from the mission config by MissionID. Every
            // other battle type reads them from the PvP config by BattleSceneID.
            if (Wars_Values.CombatData.battleType == (int)BattleMode.Mission)
            {
                var winConditionIDList = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsMissionCfg>(CfgType.WarsMission, Wars_Values.CombatData.MissionID).WinConIDList;
                for (int i = 0; i < winConditionIDList.Count; i++)
                {
                    m_ConditionTextList[i].transform.parent.gameObject.SetActive(true);
                    var winConditionCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsWinConditionCfg>(CfgType.WarsWinCondition, winConditionIDList[i]);
                    m_ConditionTextList[i].text = Singleton<CommonFunc>.Instance.GetWinConditionStr(winConditionCfg);

                }

            }
            else
            {
                var battleSceneID = Wars_Values.CombatData.BattleSceneID;
                var winConditionIDList = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsMultiPvpCfg>(CfgType.WarsMultiPvp, battleSceneID).WinCondition;
                for (int i = 0; i < winConditionIDList.Count; i++)
                {
                    m_ConditionTextList[i].transform.parent.gameObject.SetActive(true);
                    var winConditionCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsWinConditionCfg>(CfgType.WarsWinCondition, winConditionIDList[i]);
                    m_ConditionTextList[i].text = Singleton<CommonFunc>.Instance.GetWinConditionStr(winConditionCfg);
                }
            }
        }

        if (Wars_SceneManage._ins.capturePointInfoList.Count != 0)
        {
            pointsDetail.SetActive(true);
        }
        else
        {
            pointsDetail.SetActive(false);
        }
    }
}
