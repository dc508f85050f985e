/*
 * Tutorial step 6 caches the tutorial manager and shows prompt (6, 5) when enabled.
 */
using UnityEngine;

public class Step6Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        UIManager.ins.ShowOfficerPrompt(6, 5);
    }
}
