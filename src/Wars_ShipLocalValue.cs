using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ship in battle: its seat and its squads in the air.
/// </summary>
public class Wars_ShipLocalValue : MonoBehaviour
{
    public int seatID;

    public List<NFL_PlaneMovement> FlyingSquads = new List<NFL_PlaneMovement>();

    public bool sunk;

    public int playerTeam;
}
