using System.Collections;
using UnityEngine;

/// <summary>
/// The daily tasks panel: its reward button is ready once the panel shows it.
/// </summary>
public class TasksPanel : BaseUIClass
{
    public GameObject m_RewardBtn;

    /// <summary>Waits until the reward button is on screen.</summary>
    public IEnumerator WaitRewardReady()
    {
        while (!m_RewardBtn.activeInHierarchy)
        {
            yield return null;
        }
    }

    public GameObject GetRewardBut()
    {
        return m_RewardBtn;
    }
}
