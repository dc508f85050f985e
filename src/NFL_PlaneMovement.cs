using UnityEngine;

/// <summary>
/// Base of the flying planes and squads.
/// </summary>
public class NFL_PlaneMovement : MonoBehaviour
{
}
