using UnityEngine;

/// <summary>
/// The carrier's aircraft panel: while it is shown the camera orbits the selected squad (or the
/// ship) and the map button opens the plane map.
/// </summary>
public class BattleAircraftPanel : BaseUIClass
{
    /// <summary>The squad the camera follows, -1 for none (the ship).</summary>
    public static int CurSelectSquadIndex = -1;

    /// <summary>The squad selection in the panel's centre.</summary>
    public GameObject m_CenterObj;
    public GameObject m_PlaneMapObj;

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        Wars_Values.currentMapType = isVisible ? BattleMapType.Plane : BattleMapType.Ship;
        if (EventClass.OnBattleAircraftPanelOpen != null)
        {
            EventClass.OnBattleAircraftPanelOpen(isVisible);
        }
    }

    /// <summary>Shows or hides the plane map; the orbit camera holds still while the map is shown.</summary>
    public void GotoPlaneMap(bool isShowMap = false)
    {
        m_PlaneMapObj.SetActive(isShowMap);
        BattleCamera.SetPlaneCamMovable(!isShowMap);
    }

    /// <summary>Back from the plane map to the aircraft view: the camera orbits again.</summary>
    public void FromMapToAircraft()
    {
        if (EventClass.OnBattleAircraftPanelOpen != null)
        {
            EventClass.OnBattleAircraftPanelOpen(true);
        }
    }

    /// <summary>The camera follows the ship again, not a squad.</summary>
    public void ResetToLookShip()
    {
        CurSelectSquadIndex = -1;
    }
}
