using UnityEngine;

/// <summary>
/// The officer who tells the tutorial ("Officer"); UIManager.ShowOfficerPrompt shows it.
/// </summary>
public class TutorialOffiecrCtrl : MonoBehaviour
{
}
