using UnityEngine;

/// <summary>
/// The tutorial's weapon switch ("WeaponIcon").
/// </summary>
public class TutorialWeaponSwtich : MonoBehaviour
{
}
