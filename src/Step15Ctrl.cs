/*
 * Tutorial step 15 mirrors step 13 for the WuDao target. It drops that lock and hides the markers,
 * officer, bullet switch, weapon controls, finger and crosshair. It clears the player, empties the
 * gun aimer and disables WuDao's TutorialEnemyCheckBullets component. Three seconds later it runs
 * the camera transition into Step16.
 */
using UnityEngine;

public class Step15Ctrl : MonoBehaviour {
    //教程管理器
    private TutorialManager m_tutorialManager;

    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialManager.ResetLockedTarget(m_tutorialManager.GetShip("WuDao(JAPAN)(Clone)"));
        m_tutorialManager.DisplayAllShipMarkers(false);
        TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
        tutorialDialog.SetDialogBack();
        TutorialOffiecrCtrl tutorialOffiecrCtrl = UIManager.ins.GetCompByName<TutorialOffiecrCtrl>("Officer");
        tutorialOffiecrCtrl.gameObject.SetActive(false);
        // The player stays null from here until Step16Ctrl sets HuaShengDun again.
        NFLSceneManager.player = null;
        TutorialBulletsSwitch bulletsSwitch = UIManager
            .ins.GetCompByName<TutorialBulletsSwitch>("BulletsSwitch");
        // This step hides the bullet switch where step 13 hides the weapon icon; the rest of the
        // teardown matches.
        bulletsSwitch.gameObject.SetActive(false);
        WeaponControl weaponControl = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
        weaponControl.transform.Find("Reload").gameObject.SetActive(false);
        weaponControl.transform.Find("FireButton").gameObject.SetActive(false);
        weaponControl.gameObject.SetActive(false);

        NFLSceneManager.singleScene = false;
        TutorialFingerCtrl tutorialFingerCtrl = UIManager.ins.GetCompByName<TutorialFingerCtrl>("Finger");
        // Hiding the Finger component's parent also hides every sibling under that parent.
        tutorialFingerCtrl.transform.parent.gameObject.SetActive(false);

        GunAimer gunAimer = UIManager.ins.GetCompByName<GunAimer>("GunAimer");
        if (gunAimer != null && gunAimer.gunAimers.Count != 0)
        {
            gunAimer.gunAimers.Clear();
        }
        if (gunAimer != null)
        {
            // Destroy is deferred to the end of the frame, so removing children while enumerating
            // the transform leaves this loop unaffected.
            foreach (Transform child in gunAimer.transform)
            {
                if (child != null)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        TutorialCrossShair tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        tutorialCrossShair.gameObject.SetActive(false);

        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("WuDao(JAPAN)(Clone)");
        TutorialEnemyCheckBullets checkBullets = otherShip.GetComponent<TutorialEnemyCheckBullets>();

        if (checkBullets != null)
        {
            checkBullets.enabled = false;
        }

        // SwitchToStep16 is called by its name string, so renaming the method stops the step
        // change without a compile error.
        Invoke("SwitchToStep16", 3.0f);
    }

    private void SwitchToStep16()
    {
        Debug.Log("这里暂时模拟阶段15过渡到阶段16");
        TutorialCamera._instance.SetTransitionAni(0.0f, 1.0f, 1.5f);
        TutorialCamera._instance.SetTransitionAni(1.5f, 0.0f, 1.5f);
        m_tutorialManager.SetCurrentStep(1.5f, Step.Step16);
    }
}
