/*
 * Tutorial step 1 starts with no player and has the tutorial manager create the friendly ships.
 * When a tutorial camera exists, it passes the manager to SetStep1CameraMovement for the opening
 * camera move.
 */
using UnityEngine;

public class Step1Ctrl : MonoBehaviour
{
    //教程管理器
    private TutorialManager m_tutorialManager;

    /// <summary>
    /// 第1阶段功能场景激活时调用，加载场景配置
    /// <para>该方法调用后即可在场景中看到我方船只</para>
    /// </summary>
    void OnEnable()
    {
        Reset();
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// 重置,加载场景船只与设置相机移动
    /// </summary>
    private void Reset()
    {
        NFLSceneManager.player = null;
        m_tutorialManager = NFLSceneManager._instance as TutorialManager;
        m_tutorialManager.InitFriendShips(0.15f);

        if (TutorialCamera._instance != null)
        {
            TutorialCamera._instance.SetStep1CameraMovement(m_tutorialManager);
        }
    }
}
