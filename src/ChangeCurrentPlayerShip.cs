/*
 * A cinema step that hands control and the camera to the ship in the ship field. On start it shows
 * the listed objects, makes that ship both player and observer, stops camera rotation, then sets
 * the camera heading and zoom. Enabling the component resets zoom to 0 and clears the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeCurrentPlayerShip : CinemaPlayer {

    public Wars_ShipLocalValue ship;
    public float CameraStartDir;
    public bool UseShipDir = true;
    public bool UseCamZoom;
    public float zoomValue;
    public List<GameObject> NeedToShowObj;

    private void OnEnable()
    {
        ResetCinema();
    }

    void Update()
    {
        CheckPlay();
    }


    public override void StartCinema()
    {
        base.StartCinema();
        for (int i = 0; i < NeedToShowObj.Count;i++ )
        {
            if(NeedToShowObj[i] != null)
            {
                NeedToShowObj[i].SetActive(true);
            }
        }
        NFLSceneManager.player = ship;
        NFLSceneManager.observer = ship;

        BattleCamera._ins.StopCameraRotate();
        // The ship-heading branch runs even when useStartStatus is set; in that case only the
        // fixed CameraStartDir and the zoom are skipped.
        if (UseShipDir)
        {
            BattleCamera.SetCameraFaceAngle(ship.transform.eulerAngles.y);
        }
        else if (!useStartStatus)
        {
            BattleCamera.SetCameraFaceAngle(CameraStartDir);
        }
        // Clamping keeps the zoom in 0..1, so 1.4 becomes 1 and -0.2 becomes 0.
        zoomValue = Mathf.Clamp01(zoomValue);
        if (UseCamZoom && !useStartStatus)
        {
            BattleCamera.SetZoomValue(zoomValue);
        }
    }

    public override void EndCinema()
    {
        base.EndCinema();
    }
    

    public override void ProcessCinema()
    {

    }

    public override void ResetCinema()
    {
        BattleCamera.SetZoomValue(0f);
        NFLSceneManager.player = null;
    }
}
