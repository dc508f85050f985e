/*
 * Tutorial step 4 hides the telescope button if it is showing and displays prompt (3, 2);
 * disabling the step does nothing.
 */
using UnityEngine;

public class Step4Ctrl : MonoBehaviour {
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
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;

        TutorialTelescopeButCtrl telescopeButCtrl = UIManager.ins.GetCompByName<TutorialTelescopeButCtrl>("TelescopeBut");
        // Only an active button is switched off, so a button that is already hidden is left as it
        // is.
        if (telescopeButCtrl.gameObject.activeSelf)
        {
            telescopeButCtrl.gameObject.SetActive(false);
        }
        UIManager.ins.ShowOfficerPrompt(3, 2);
    }
    
    private void OnDisable()
    {
        
    }
    
}
