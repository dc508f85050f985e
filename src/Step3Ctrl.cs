/*
 * Tutorial step 3 shows prompt (2, 1) and turns on the main crosshair.
 */
using UnityEngine;

public class Step3Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    void OnEnable()
    {
        Reset();
    }

    /// <summary>
    /// 重置
    /// </summary>
    private void Reset()
    {
        // Unlike the other steps, this one reads the manager from the parent object, so it must
        // sit directly under the TutorialManager or the field stays null.
        m_tutorialManager = transform.parent.GetComponent<TutorialManager>();
        
        UIManager.ins.ShowOfficerPrompt(2, 1);

        TutorialCrossShair crossShair = UIManager.ins.
            GetCompByName<TutorialCrossShair>("Crosshair_Main");

        crossShair.gameObject.SetActive(true);
    }
}
