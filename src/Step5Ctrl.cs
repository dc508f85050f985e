/*
 * Tutorial step 5 caches the manager and the main crosshair and shows prompt (5, 4). Every frame
 * it compares the crosshair with NeiChuan's screen position. On a match it closes the dialog,
 * hides the gun direction prompt and advances to Step6. Disabling the step resets the step 5
 * camera touch input.
 */
using UnityEngine;

public class Step5Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;
    //自定义准星
    private TutorialCrossShair m_tutorialCrossShair;

    private bool isLocked;

    void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        isLocked = false;
        UIManager.ins.ShowOfficerPrompt(5, 4);
    }

    // Update is called once per frame
    void Update()
    {
        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("NeiChuan(JAPAN)(Clone)");

        Vector3 screenPos = Camera.main.WorldToScreenPoint(otherShip.transform.position);

        // The tolerance is ±5% of the ship's own screen coordinates, so it narrows near the screen
        // origin: a ship at (800, 400) needs x in 760..840 and y in 380..420, but one at (100, 50)
        // only 95..105 and 47.5..52.5.
        if (m_tutorialCrossShair.transform.position.y >= screenPos.y * 0.95f && m_tutorialCrossShair.transform.position.y <= screenPos.y * 1.05f &&
        m_tutorialCrossShair.transform.position.x >= screenPos.x * 0.95f && m_tutorialCrossShair.transform.position.x <= screenPos.x * 1.05f)
        {
            isLocked = true;
        }

        if (isLocked == true)
        {
            Debug.Log("已经锁定目标敌舰，因此阶段5过渡到阶段6！");
            TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
            tutorialDialog.SetDialogBack();
            TutorialGunDirPrompt gunDirPrompt = UIManager.ins.GetCompByName<TutorialGunDirPrompt>("GunDirPrompt");
            gunDirPrompt.gameObject.SetActive(false);
            isLocked = false;
            m_tutorialManager.CurrentStep = Step.Step6;
        }
    }


    private void OnDisable()
    {
        TutorialCamera._instance.ResetStep5CameraTouchInput();
    }
}
