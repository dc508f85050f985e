/*
 * Tutorial step 8 removes the first enemy group, makes WoErKe the player, spawns a target zone
 * offset from it, and collects five friendly ships. Every frame those ships copy the player's
 * speed and turn angle. Disabling the step empties the list and destroys the zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Step8Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    /// <summary>
    /// GetFollowShips appends to this list, so OnDisable must clear it; otherwise a second enable
    /// would hold each ship twice.
    /// </summary>
    private List<Wars_ShipLocalValue> ships = new List<Wars_ShipLocalValue>();

    public GameObject TargetZonePrefab;
    private GameObject targetZone;

    private void OnEnable()
    {
        Reset();
    }

    private void OnDisable()
    {
        ships.Clear();
        Destroy(targetZone);
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        //销毁敌方的船只
        m_tutorialManager.DestroyEnemyShipsFirst();
        // The player must be set before SetTargetZone, which reads its position; with no player,
        // no zone is created.
        NFLSceneManager.player = m_tutorialManager.GetShip("WoErKe(USA)(Clone)");
        //生成需要行驶到的目标点
        SetTargetZone();
        GetFollowShips();
        
        //显示  机动操作按钮,隐藏UI面板
        UIManager.ins.ShowOfficerPrompt(7,6);
    }

    void Update()
    {
        if(ships.Count!=0)
            FollowPlayer();
    }
    /// <summary>
    /// 设置目标物左边
    /// </summary>
    private void SetTargetZone()
    {
        if (NFLSceneManager.player != null)
        {
            Vector3 playerPos = NFLSceneManager.player.transform.position;
            //预设的移动方向是右50，上10，后250的方向
            Vector3 newPos = new Vector3(playerPos.x + 50f, playerPos.y + 10f, playerPos.z - 250f);

            targetZone = Instantiate
                <GameObject>(TargetZonePrefab, Vector3.zero, Quaternion.identity);
            targetZone.transform.position = newPos;
            Debug.Log("设置玩家船需要行驶到的目标位置！");
        }
    }

    /// <summary>
    /// 获取需要跟随的船只
    /// </summary>
    private void GetFollowShips()
    {
        Debug.Log("获取需要跟随Player的船只=============="+m_tutorialManager);
        ships.Add(m_tutorialManager.GetShip("GeWen(USA)(Clone)"));
        ships.Add(m_tutorialManager.GetShip("PuLeiSiDun(USA)(Clone)"));
        ships.Add(m_tutorialManager.GetShip("BenHaMu(USA)(Clone)"));
        ships.Add(m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)"));
        ships.Add(m_tutorialManager.GetShip("NanDe(USA)(Clone)"));
    }

    /// <summary>
    /// 跟随玩家船只需要方向与速度一致
    /// </summary>
    private void FollowPlayer()
    {
        // Null entries are skipped. Followers take their speed through Wars_ShipManager but have
        // turnAngle written directly on their ship values.
        foreach (var ship in ships)
        {
            if (ship == null)
                continue;
            
            ship.GetComponent<Wars_ShipManager>().ChangeShipSpeed(NFLSceneManager.player.objectSpeed);
            ship.turnAngle = NFLSceneManager.player.turnAngle;
        }
    }
}
