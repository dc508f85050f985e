/*
 * Tutorial step 13 tears down the firing stage. It drops the lock on ChangLiang and hides the ship
 * markers, officer, weapon icon, weapon controls, finger and crosshair. It then empties the gun
 * aimer and disables ChangLiang's TutorialEnemyCheckBullets component. Three seconds later it runs
 * the camera transition into Step14.
 */
using UnityEngine;

public class Step13Ctrl : MonoBehaviour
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
        // These two calls repeat what Step12Ctrl does on disable, so the result is the same
        // whichever of the two runs first.
        m_tutorialManager.ResetLockedTarget(m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)"));
        m_tutorialManager.DisplayAllShipMarkers(false);
        TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
        tutorialDialog.SetDialogBack();
        TutorialOffiecrCtrl tutorialOffiecrCtrl = UIManager.ins.GetCompByName<TutorialOffiecrCtrl>("Officer");
        tutorialOffiecrCtrl.gameObject.SetActive(false);
        TutorialWeaponSwtich tutorialWeaponSwtich = UIManager.ins.GetCompByName<TutorialWeaponSwtich>("WeaponIcon");
        tutorialWeaponSwtich.gameObject.SetActive(false);
        WeaponControl weaponControl = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
        weaponControl.transform.Find("Reload").gameObject.SetActive(false);
        weaponControl.transform.Find("FireButton").gameObject.SetActive(false);
        weaponControl.gameObject.SetActive(false);

        NFLSceneManager.singleScene = false;
        TutorialFingerCtrl tutorialFingerCtrl = UIManager.ins.GetCompByName<TutorialFingerCtrl>("Finger");
        // The Finger component's parent is the object that gets hidden, so anything else under
        // that parent is hidden too.
        tutorialFingerCtrl.transform.parent.gameObject.SetActive(false);

        GunAimer gunAimer = UIManager.ins.GetCompByName<GunAimer>("GunAimer");
        // The aimer list is cleared before its child objects are destroyed, and both parts are
        // skipped when no GunAimer is found.
        if (gunAimer != null && gunAimer.gunAimers.Count != 0)
        {
            gunAimer.gunAimers.Clear();
        }
        if (gunAimer != null)
        {
            foreach (Transform child in gunAimer.transform)
            {
                if (child != null)
                {
                    // Destroy takes effect after the current frame, so every child stays
                    // enumerable while this loop runs.
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        TutorialCrossShair tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        tutorialCrossShair.gameObject.SetActive(false);

        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)");
        TutorialEnemyCheckBullets checkBullets = otherShip.GetComponent<TutorialEnemyCheckBullets>();

        if (checkBullets != null)
        {
            checkBullets.enabled = false;
        }

        // Invoke finds SwitchToStep14 by its name string, so renaming that method silently stops
        // the step change.
        Invoke("SwitchToStep14", 3.0f);
    }

    private void SwitchToStep14()
    {
        Debug.Log("这里暂时模拟阶段13过渡到阶段14");
        TutorialCamera._instance.SetTransitionAni(0.0f, 1.0f, 1.5f);
        TutorialCamera._instance.SetTransitionAni(1.5f, 0.0f, 1.5f);
        // Step14 is set with the same 1.5 that is the first argument of the second transition
        // call.
        m_tutorialManager.SetCurrentStep(1.5f, Step.Step14);
    }
}
