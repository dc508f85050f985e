using UnityEngine;

/// <summary>
/// The tutorial's look-around check: which way the player is asked to swipe.
/// </summary>
public class CheckLookAround : MonoBehaviour
{
    public enum FingerMoveType
    {
        Left,
        Right,
    }
}
