using UnityEngine;

/// <summary>
/// The pointing finger of the tutorial ("Finger"); its parent holds the whole hint.
/// </summary>
public class TutorialFingerCtrl : MonoBehaviour
{
}
