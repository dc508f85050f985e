/*
 * Tutorial step 16 shows prompt (12, 11) and the ship markers again and makes HuaShengDun the
 * player, which restores the player that step 15 cleared.
 */
using UnityEngine;

public class Step16Ctrl: MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        Debug.Log("阶段16初始化:显示行驶操控按钮！");
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        UIManager.ins.ShowOfficerPrompt(12, 11);
        m_tutorialManager.DisplayAllShipMarkers(true);
        NFLSceneManager.player = m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)");
        Debug.Log("阶段16中设置当前华盛顿号玩家船对象==============="+NFLSceneManager.player);
    }
}
