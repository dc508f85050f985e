/*
 * Tutorial step 9 creates the friendly ships and the second enemy group around WoErKe, makes
 * WoErKe the player, shows prompt (8, 7) and locks onto ChangLiang. Every frame it waits for
 * ChangLiang to enter the middle of the screen. It then closes the dialog, hides the perspective
 * prompt and advances to Step10.
 */
using UnityEngine;

public class Step9Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;
    private bool isLocked;

    private void OnEnable()
    {
        Reset();
    }

    void Update()
    {
        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)");

        Vector3 screenPos = Camera.main.WorldToScreenPoint(otherShip.transform.position);

        // This is the same centre test as step 2: z > 0 excludes points behind the camera, and x
        // and y must lie within 35%..65% of the screen, which is 448..832 by 252..468 on a
        // 1280x720 screen.
        if (screenPos.z > 0 && screenPos.x >= Screen.width * 0.35f && screenPos.x <= Screen.width * 0.65f && 
            screenPos.y >= Screen.height * 0.35f && screenPos.y <= Screen.height * 0.65f)
        {
            isLocked = true;
        }

        if (isLocked == true)
        {
            isLocked = false;
            Debug.Log("玩家已经将视角转到敌舰长良号在屏幕中心区域，因此阶段9过渡到阶段10！");
            TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
            tutorialDialog.SetDialogBack();
            TutorialPerspectivePrompt prompt = UIManager.ins.GetCompByName<TutorialPerspectivePrompt>("PerspectivePrompt");
            prompt.gameObject.SetActive(false);
            m_tutorialManager.CurrentStep = Step.Step10;
        }
    }

    private void Reset()
    {
        isLocked = false;
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialManager.InitFriendShips(0.15f);
        m_tutorialManager.InitEnemyShipsSecond(m_tutorialManager.GetShip("WoErKe(USA)(Clone)"),0.15f);
        NFLSceneManager.player = m_tutorialManager.GetShip("WoErKe(USA)(Clone)");
        Debug.Log("阶段9中设置当前沃尔克号玩家船对象===============" + NFLSceneManager.player);
        UIManager.ins.ShowOfficerPrompt(8, 7);
        m_tutorialManager.SetLockedTarget(m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)"));
        Debug.Log("设定玩家锁定的目标敌舰==================" + m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)"));
    }

    private void OnDisable()
    {
        TutorialCamera._instance.ResetStep2CameraTouchInput();
    }
}
