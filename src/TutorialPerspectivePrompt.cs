using UnityEngine;

/// <summary>
/// The tutorial's hint to turn the view ("PerspectivePrompt").
/// </summary>
public class TutorialPerspectivePrompt : MonoBehaviour
{
}
