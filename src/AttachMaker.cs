/*
 * A cinema step that makes CL1's ship the only lockable target: starting it clears every current
 * target and registers that ship, and each ProcessCinema call keeps the ship's marker showing its
 * HP bar while removing the marker's click handler.
 */
using UnityEngine;

public class AttachMaker : CinemaPlayer {

    public ShipPlayer CL1;

    public void Awake()
    {

    }

    private void OnDestroy()
    {

    }
    private void OnEnable()
    {
        ResetCinema();
    }
    private void OnDisable()
    {
        
    }
    public override void EndCinema()
    {
        base.EndCinema();
    }
    void Update()
    {
        CheckPlay();
    }

    public override void ResetCinema()
    {

    }

    public override void StartCinema()
    {
        base.StartCinema();
        //補充移除所有對象，藍色光圈不受影響(新手教程船隻不會進入敵人索軍範圍)
        TargetingSystem._ins.ClearTargets();

        // Registration is skipped when there is no player, no CL1, or CL1 has no ship component,
        // which leaves the target list empty.
        if (NFLSceneManager.player != null && CL1 != null && CL1.GetShipComp() != null)
        {
            TargetingSystem.RegistLockableTarget(CL1.GetShipComp());
        }
        
    }
    

    public override void ProcessCinema()
    {
        TargetMarker TM = CL1.GetShipComp() == null ? null : TargetingSystem.GetTargetMarker(CL1.GetShipComp());
        if (TM != null && !TM.HPBAR.gameObject.activeSelf)
        {
            TM.HPBAR.gameObject.SetActive(true);
        }

        if (TM != null)
        {
            TM.UnRegisterClickEvent();
        }
    }
}
