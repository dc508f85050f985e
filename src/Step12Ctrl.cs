/*
 * Tutorial step 12 enables the TutorialEnemyCheckBullets component on ChangLiang with a hit count
 * of 50 and Step13 as its target step. It also turns singleScene on and points the tutorial finger
 * below the weapon controls. Each physics tick ChangLiang follows WoErKe. Disabling the step drops
 * the lock on ChangLiang and hides all ship markers.
 */
using UnityEngine;

public class Step12Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;
    private Wars_ShipLocalValue ChangLiang;
    private Wars_ShipLocalValue WoErKe;
    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        WoErKe = m_tutorialManager.GetShip("WoErKe(USA)(Clone)");
        ChangLiang = m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)");
        TutorialEnemyCheckBullets checkBullets = ChangLiang.GetComponent<TutorialEnemyCheckBullets>();

        if (checkBullets != null)
        {
            checkBullets.enabled = true;
            checkBullets.HitNum = 50;
            checkBullets.TargetStep = Step.Step13;
        }

        NFLSceneManager.singleScene = true;
        WeaponControl weaponControl = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
        // The finger keeps the controls' x and z but takes half their y, so CtrlUI at (1700, 300,
        // 0) puts the finger at (1700, 150, 0).
        Vector3 FingerPos = new Vector3(weaponControl.transform.position.x,
            weaponControl.transform.position.y * 0.5f, weaponControl.transform.position.z);
        UIManager.ins.ShowFinger(FingerPos);
        
    }

    private void FixedUpdate()
    {
        ChangLiang.GetComponent<Wars_ShipManager>().FollowTargetShip(WoErKe.GetComponent<Wars_ShipLocalValue>());
    }

    private void OnDisable()
    {
        m_tutorialManager.ResetLockedTarget(m_tutorialManager.GetShip("ChangLiang(JAPAN)(Clone)"));
        m_tutorialManager.DisplayAllShipMarkers(false);
    }
}
