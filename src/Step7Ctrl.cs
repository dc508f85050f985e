/*
 * Tutorial step 7 closes the first firing stage. It hides the dialog, officer, weapon controls,
 * finger and crosshair, empties the gun aimer, disables NeiChuan's TutorialEnemyCheckBullets
 * component and sets the tutorial camera zoom to 0. It then schedules two delayed calls: clearing
 * the player at 1.5 s and switching to Step8 at 3 s.
 */
using UnityEngine;

public class Step7Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        TutorialDialog tutorialDialog = UIManager.ins.GetCompByName<TutorialDialog>("Dialog");
        tutorialDialog.SetDialogBack();
        TutorialOffiecrCtrl tutorialOffiecrCtrl = UIManager.ins.GetCompByName<TutorialOffiecrCtrl>("Officer");
        tutorialOffiecrCtrl.gameObject.SetActive(false);
        WeaponControl weaponControl = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
        weaponControl.transform.Find("Reload").gameObject.SetActive(false);
        weaponControl.transform.Find("FireButton").gameObject.SetActive(false);
        weaponControl.gameObject.SetActive(false);

        NFLSceneManager.singleScene = false;

        TutorialFingerCtrl tutorialFingerCtrl = UIManager.ins.GetCompByName<TutorialFingerCtrl>("Finger");
        tutorialFingerCtrl.transform.parent.gameObject.SetActive(false);

        GunAimer gunAimer = UIManager.ins.GetCompByName<GunAimer>("GunAimer");
        // The aimer list is cleared first, and both cleanup parts are skipped when no GunAimer is
        // found, which avoids a null reference.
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
                    // Destroy is deferred to the end of the frame, so the loop still reaches every
                    // child.
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        //关闭操控准星
        TutorialCrossShair tutorialCrossShair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        tutorialCrossShair.gameObject.SetActive(false);

        //重置敌方船只的属性，用于回避玩家的子弹
        Wars_ShipLocalValue otherShip = m_tutorialManager.GetShip("NeiChuan(JAPAN)(Clone)");
        TutorialEnemyCheckBullets checkBullets = otherShip.GetComponent<TutorialEnemyCheckBullets>();

        if (checkBullets != null)
        {
            checkBullets.enabled = false;
        }

        TutorialCamera._instance.zoomValue = 0.0f;

        Invoke("DelayResetPlayer", 1.5f);
        // Both delayed calls are looked up by method name, and the player is cleared halfway to
        // the step switch.
        Invoke("SwitchToStep8", 3.0f);
    }

    private void DelayResetPlayer()
    {
        NFLSceneManager.player = null;
    }



    /// <summary>
    /// 切换到Step8
    /// </summary>
    private void SwitchToStep8()
    {
        Debug.Log("这里暂时模拟阶段7过渡到阶段8");
        TutorialCamera._instance.SetTransitionAni(0.0f, 1.0f, 1.5f);
        //当过渡设定好然后设定下一阶段
        TutorialCamera._instance.SetTransitionAni(1.5f, 0.0f, 1.5f);
        m_tutorialManager.SetCurrentStep(1.5f, Step.Step8);
    }

    private void OnDisable()
    {
        // Only the pending player clear is cancelled, so disabling the step before 1.5 s leaves
        // the player as it was.
        CancelInvoke("DelayResetPlayer");
    }
}
