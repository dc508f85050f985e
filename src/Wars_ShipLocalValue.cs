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
}
