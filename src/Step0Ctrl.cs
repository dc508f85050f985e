/*
 * On enable, takes the scene manager instance as the tutorial manager, starts a camera transition
 * and passes 3.0 and Step1 to SetCurrentStep.
 */
using UnityEngine;

/// <summary>
/// Introduction
/// </summary>
public class Step0Ctrl : MonoBehaviour
{
    TutorialManager m_tutorialManager;

    void OnEnable()
    {
        Reset();
    }

    void Reset()
    {
        m_tutorialManager = (TutorialManager)NFLSceneManager._instance;
        TutorialCamera._instance.SetTransitionAni(2.5f, 0.0f, 2.0f);
        m_tutorialManager.SetCurrentStep(3.0f, Step.Step1);
    }
}
