/*
 * Tutorial step 2 spawns the first enemy group around HuaShengDun, shows the ship markers and
 * prompt (1, 0), and makes HuaShengDun the player. Every frame it checks whether NeiChuan is in
 * the middle of the screen. Once it is, it closes the dialog, hides the perspective prompt and
 * advances to Step3. Disabling the step resets the step 2 camera touch input.
 */
using UnityEngine;

public class Step2Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;
    private bool isLocked;

    void OnEnable()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("NeiChuan(JAPAN)(Clone)");

        Vector3 screenPos = Camera.main.WorldToScreenPoint(otherShip.transform.position);

        // z > 0 drops positions behind the camera, and the window is the central 30% in each
        // direction; on a 1920x1080 screen x must lie in 672..1248 and y in 378..702.
        if (screenPos.z > 0 && screenPos.x >= Screen.width * 0.35f && screenPos.x <= Screen.width * 0.65f && 
            screenPos.y >= Screen.height * 0.35f && screenPos.y <= Screen.height * 0.65f)
        {
            isLocked = true;
            
        }

        if (isLocked == true)
        {
            isLocked = false;
            TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
            tutorialDialog.SetDialogBack();
            TutorialPerspectivePrompt prompt = UIManager.ins.GetCompByName<TutorialPerspectivePrompt>("PerspectivePrompt");
            prompt.gameObject.SetActive(false);
            Debug.Log("玩家已经将视角转到敌舰内川号在屏幕中心区域，因此阶段2过渡到阶段3！");
            m_tutorialManager.CurrentStep = Step.Step3;
        }
    }

    private void Reset()
    {
        isLocked = false;
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialManager.DisplayAllShipMarkers(true);

        //生成敌方船只模型
        m_tutorialManager.InitEnemyShipsFirst(m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)"), 0.15f);
        UIManager.ins.ShowOfficerPrompt(1, 0);
        NFLSceneManager.player = m_tutorialManager.GetShip("HuaShengDun(USA)(Clone)");
        Debug.Log("阶段2中设置当前华盛顿号玩家船对象===============" + NFLSceneManager.player);
    }

    private void OnDisable()
    {
        TutorialCamera._instance.ResetStep2CameraTouchInput();
    }
}
