using UnityEngine;

/// <summary>
/// Marks the object that takes the battle's camera controls (the battle camera adds it to itself).
/// </summary>
public class ControlStatus : MonoBehaviour
{
}
