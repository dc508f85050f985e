using UnityEngine;

/// <summary>
/// A cinema step of the tutorial: it starts when the tutorial reaches its step (StartCinema),
/// runs each frame while that step lasts (ProcessCinema) and ends when the tutorial moves on
/// (EndCinema), once. A subclass calls CheckPlay from its Update and ResetCinema from OnEnable.
/// </summary>
public class CinemaPlayer : MonoBehaviour
{
    /// <summary>The tutorial step during which this cinema plays.</summary>
    public Step PlayStep;

    /// <summary>The scene starts in this cinema's state as it is: the camera's facing and zoom are
    /// left as they are.</summary>
    public bool useStartStatus;

    private bool m_Playing;
    private bool m_Played;

    public void CheckPlay()
    {
        TutorialManager manager = NFLSceneManager._instance as TutorialManager;
        if (manager == null)
        {
            return;
        }
        if (!m_Playing && !m_Played && manager.CurrentStep == PlayStep)
        {
            StartCinema();
        }
        else if (m_Playing && manager.CurrentStep != PlayStep)
        {
            EndCinema();
        }
        if (m_Playing)
        {
            ProcessCinema();
        }
    }

    public virtual void ResetCinema()
    {
    }

    public virtual void StartCinema()
    {
        m_Playing = true;
    }

    public virtual void ProcessCinema()
    {
    }

    public virtual void EndCinema()
    {
        m_Playing = false;
        m_Played = true;
    }
}
