using UnityEngine;

/// <summary>
/// A gun mounted on a ship.
/// </summary>
public class Wars_NavalGun : MonoBehaviour
{
    public Wars_ShipLocalValue shipValue;
    /// <summary>The gun set (weapon button) the gun fires with.</summary>
    public int gunSetIndex;
}
