using UnityEngine;

/// <summary>
/// The tutorial's hint to turn the guns toward the enemy ("GunDirPrompt").
/// </summary>
public class TutorialGunDirPrompt : MonoBehaviour
{
}
