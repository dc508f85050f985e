using UnityEngine;

/// <summary>
/// A shell or torpedo in flight.
/// </summary>
public class Wars_BulletsControl : MonoBehaviour
{
}
