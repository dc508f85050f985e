using UnityEngine;

/// <summary>
/// The tutorial's ammo switch ("BulletsSwitch").
/// </summary>
public class TutorialBulletsSwitch : MonoBehaviour
{
}
