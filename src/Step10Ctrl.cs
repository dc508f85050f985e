/*
 * On enable, takes the scene manager instance as the tutorial manager, shows officer prompt 9, 8
 * and turns on the Crosshair_Main tutorial crosshair found through UIManager.
 */
using UnityEngine;

/// <summary>
/// Teach using gun to shoot
/// </summary>
public class Step10Ctrl : MonoBehaviour
{
    TutorialManager m_tutorialManager;

    void OnEnable()
    {
        Reset();
    }

    void Reset()
    {
        m_tutorialManager = (TutorialManager)NFLSceneManager._instance;
        UIManager.ins.ShowOfficerPrompt(9, 8);

        TutorialCrossShair crosshair = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main");
        crosshair.gameObject.SetActive(true);
    }
}
