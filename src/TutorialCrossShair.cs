using UnityEngine;

/// <summary>
/// The tutorial's crosshair ("Crosshair_Main"): its position is where the player aims on screen.
/// </summary>
public class TutorialCrossShair : MonoBehaviour
{
}
