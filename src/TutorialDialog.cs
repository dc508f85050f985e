using UnityEngine;

/// <summary>
/// The officer's speech bubble ("Dialog") holding the prompts; UIManager.ShowOfficerPrompt shows it.
/// </summary>
public class TutorialDialog : MonoBehaviour
{
    /// <summary>The bubble goes back (hidden) once its task is done, until the next prompt.</summary>
    public void SetDialogBack()
    {
        gameObject.SetActive(false);
    }
}
