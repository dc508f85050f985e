using System.Collections.Generic;
using NFLCfg;
using UnityEngine;

/// <summary>
/// A ship in battle: its seat and its squads in the air.
/// </summary>
public class Wars_ShipLocalValue : MonoBehaviour
{
    public int seatID;

    public List<NFL_PlaneSquad> FlyingSquads = new List<NFL_PlaneSquad>();

    /// <summary>The team (0 or 1) the ship fights for.</summary>
    public int playerTeam;
    /// <summary>The ship class's row of the ship table (camera set-up, speed, turn, gun range).</summary>
    public WarsShipCfg shipData;
    public bool sunk;
    public bool IsMarkerableByPlayer = true;
    public bool isShipVisible = true;

    /// <summary>The player's orders: rudder -1 (full left) .. 1 (full right) and speed -1 (full astern)
    /// .. 1 (full ahead). The ship steers by them once the server has echoed them.</summary>
    public float turnAngle;
    public float objectSpeed;
    /// <summary>The speed the ship makes, world units per second.</summary>
    public float trueSpeed;

    /// <summary>The aim: shot distance (world units), bearing (degrees from +Z) and the camera's
    /// point on the sea that the guns aim from.</summary>
    public float shootAngle;
    public float faceAngle;
    public Vector3 aimingPivot;

    /// <summary>Whether this client sails the ship (and flies its squads).</summary>
    public bool isOwner;
    /// <summary>Hit points the server last reported for the ship, -1 before its first hit.</summary>
    public int HP = -1;
    public Vector3 ShipForward { get { return transform.forward; } }

    // A carrier's deck: its hangar animation, deck panel, the planes and weapons it carries (by slot)
    // and what each runway and hangar is doing.
    public NFL_HangerAnimation HangerAnimationManager;
    public CarrierDeckUI deckUI;
    public NFL_PlaneData[] CarriedPlaneData;
    public NFL_PlaneWeapon[] CarriedPlaneWeaponData;
    public int[] RemainPlaneCount;
    public int[] RemainPlaneWeapon;
    /// <summary>Per runway: how many of its hangars (in its order) a landing takes up.</summary>
    public int[] RunwayUsedHangerCount;
    /// <summary>Per runway and hangar of its order: the squad waiting there to take off, -1 none.</summary>
    public List<int>[] RunwayUsedSquad;
    /// <summary>Per runway: seconds it stays busy with the planes taking off.</summary>
    public float[] RunwayTakeoffTime;
    public bool[] RunwayLanding;
    /// <summary>Per hangar: the planes of a squad waiting in it.</summary>
    public int[] HangerDistribution;

    /// <summary>
    /// Fills the carrier's deck from its class's flight deck table: the carried planes and weapons and
    /// their numbers, and free runways and hangars.
    /// </summary>
    public void InitializeCarrier()
    {
        WarsCarrierCfg deck = shipData.planeData[0];
        CarriedPlaneData = System.Array.ConvertAll(deck.PlaneID, id => Wars_Values.PlaneInfo(id));
        CarriedPlaneWeaponData = System.Array.ConvertAll(deck.PlaneWeaponID, id => CfgMgr.Instance.GetFromUniqueDic<NFL_PlaneWeapon>(CfgType.WarsPlaneWeapon, id));
        RemainPlaneCount = (int[])deck.PlaneCount.Clone();
        RemainPlaneWeapon = (int[])deck.PlaneWeaponCount.Clone();
        int runways = deck.Runway.Length;
        RunwayUsedHangerCount = new int[runways];
        RunwayTakeoffTime = new float[runways];
        RunwayLanding = new bool[runways];
        RunwayUsedSquad = new List<int>[runways];
        for (int r = 0; r < runways; r++)
        {
            RunwayUsedSquad[r] = new List<int>();
            foreach (int h in deck.Runway[r].CorrespondingHangerID)
            {
                RunwayUsedSquad[r].Add(-1);
            }
        }
        HangerDistribution = new int[deck.Hangers.Length];
    }

    /// <summary>The deck changed (a runway freed, a squad left or landed): the deck panel recounts.</summary>
    public void CheckRunwayStatus(int runway = -1)
    {
        if (deckUI != null)
        {
            deckUI.RunwayStatusChanged();
        }
    }

    public void TakeoffLandingStatusChanged()
    {
        CheckRunwayStatus();
    }

    /// <summary>The squad first in the runway's hangar order, -1 when none waits there.</summary>
    public int GetNextTakeoffSquadID(int runway)
    {
        foreach (int squad in RunwayUsedSquad[runway])
        {
            if (squad != -1)
            {
                return squad;
            }
        }
        return -1;
    }

    /// <summary>A squad lands on the runway: the hangars the landing uses are taken until it has landed.</summary>
    public void SetRunwayLanding(int runway)
    {
        if (runway < 0 || runway >= RunwayLanding.Length)
        {
            return;
        }
        RunwayLanding[runway] = true;
        RunwayUsedHangerCount[runway] = shipData.planeData[0].Runway[runway].LandingUseHangerID.Length;
        if (deckUI != null)
        {
            deckUI.PlaneLandingOnRunway(runway);
        }
        CheckRunwayStatus(runway);
    }

    public void SquadFinishedLanding(int runway)
    {
        if (runway < 0 || runway >= RunwayLanding.Length)
        {
            return;
        }
        RunwayLanding[runway] = false;
        RunwayUsedHangerCount[runway] = 0;
        CheckRunwayStatus(runway);
    }

    /// <summary>
    /// The first runway a squad of this plane may land on: not landing another squad, not busy with a
    /// takeoff, no squad waiting on it, and hangars for the landing that fit the plane; -1 if none.
    /// </summary>
    public int CheckAvailableRunway(bool floatPlane, float wingWidth)
    {
        WarsCarrierCfg deck = shipData.planeData[0];
        for (int r = 0; r < deck.Runway.Length; r++)
        {
            if (RunwayLanding[r] || RunwayTakeoffTime[r] > 0 || GetNextTakeoffSquadID(r) != -1)
            {
                continue;
            }
            bool fits = true;
            foreach (int h in deck.Runway[r].LandingUseHangerID)
            {
                fits &= wingWidth <= deck.Hangers[h].MaxWidth && floatPlane == deck.Hangers[h].FloatPlaneOnly;
            }
            if (fits)
            {
                return r;
            }
        }
        return -1;
    }

    /// <summary>
    /// Fills fillList with the hangars a squad of this plane could wait in now (as a launch request
    /// counts them) and returns how many planes they hold together.
    /// </summary>
    public int ReturnAvailableHanger(NFL_PlaneData plane, List<int> fillList)
    {
        fillList.Clear();
        int positions = 0;
        WarsCarrierCfg deck = shipData.planeData[0];
        for (int r = 0; r < deck.Runway.Length; r++)
        {
            for (int i = RunwayUsedHangerCount[r]; i < deck.Runway[r].CorrespondingHangerID.Length; i++)
            {
                int h = deck.Runway[r].CorrespondingHangerID[i];
                if (RunwayUsedSquad[r][i] == -1 && !fillList.Contains(h) && plane.WingWidth <= deck.Hangers[h].MaxWidth && plane.FloatPlane == deck.Hangers[h].FloatPlaneOnly)
                {
                    fillList.Add(h);
                    positions += deck.Hangers[h].MaxPlaneStoppingPos;
                }
            }
        }
        fillList.Sort();
        return positions;
    }
}
