/*
 * Tutorial step 14 replaces the second enemy group with the third, placed relative to HuaShengDun,
 * and makes HuaShengDun the player. It selects weapon 0 and shows prompt (11, 10). It turns the
 * crosshair and ship markers that step 13 hid back on and locks onto WuDao. Disabling the step
 * resets the step 14 camera touch input and hides the gun direction prompt.
 */
using UnityEngine;

public class Step14Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialManager.DestroyEnemyShipsSecond();
        m_tutorialManager.InitEnemyShipsThird(m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)"),0.15f);
        // The player is set after the enemies are created, from the same HuaShengDun lookup that
        // served as their reference.
        NFLSceneManager.player = m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)");
        Debug.Log("阶段14中设置当前华盛顿号玩家船对象==============="+NFLSceneManager.player);

        UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").ChangeCurrentWeapon(0);
        UIManager.ins.ShowOfficerPrompt(11, 10);
        TutorialCrossShair tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        tutorialCrossShair.gameObject.SetActive(true);
        m_tutorialManager.DisplayAllShipMarkers(true);
        m_tutorialManager.SetLockedTarget(m_tutorialManager.GetShip("WuDao(JAPAN)(Clone)"));
        Debug.Log("设定玩家锁定的目标敌舰==================" + m_tutorialManager.GetShip("WuDao(JAPAN)(Clone)"));
    }

    private void OnDisable()
    {
        TutorialCamera._instance.ResetStep14CameraTouchInput();
        TutorialGunDirPrompt gunDirPrompt = UIManager.ins.GetCompByName<TutorialGunDirPrompt>("GunDirPrompt");
        gunDirPrompt.gameObject.SetActive(false);
    }
}
