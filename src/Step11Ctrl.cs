/*
 * Tutorial step 11 turns singleScene off, caches the tutorial manager and the main crosshair, and
 * shows prompt (10, 9). Every frame it checks whether the crosshair sits over the ChangLiang ship
 * on screen. Once it does, it hides the gun direction prompt and advances to Step12. Disabling the
 * step resets the step 11 camera touch input.
 */
using UnityEngine;

public class Step11Ctrl :MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;
    private TutorialCrossShair m_tutorialCrossShair;
    private bool isLocked;

    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        NFLSceneManager.singleScene = false;
        
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        isLocked = false;
        UIManager.ins.ShowOfficerPrompt(10, 9);
    }


    // Update is called once per frame
    private void Update()
    {
        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)");

        Vector3 screenPos = Camera.main.WorldToScreenPoint(otherShip.transform.position);

        // The match band is relative to the ship's screen position, with y in 95%..105% and x in
        // 90%..101%; a ship at (800, 400) needs the crosshair x in 720..808 and y in 380..420.
        if (m_tutorialCrossShair.transform.position.y >= screenPos.y * 0.95f && m_tutorialCrossShair.transform.position.y <= screenPos.y * 1.05f &&
        m_tutorialCrossShair.transform.position.x >= screenPos.x * 0.9f && m_tutorialCrossShair.transform.position.x <= screenPos.x * 1.01f)
        {
            isLocked = true;
        }

        if (isLocked == true)
        {
            Debug.Log("已经锁定目标敌舰，因此阶段11过渡到阶段12！");
            isLocked = false;
            TutorialGunDirPrompt gunDirPrompt = UIManager.ins.GetCompByName<TutorialGunDirPrompt>("GunDirPrompt");
            gunDirPrompt.gameObject.SetActive(false);
            m_tutorialManager.CurrentStep = Step.Step12;
        }
    }

    private void OnDisable()
    {
        TutorialCamera._instance.ResetStep11CameraTouchInput();
    }
}
