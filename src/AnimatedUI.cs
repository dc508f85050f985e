using UnityEngine;

/// <summary>
/// A UI animation: StartPlay plays the state of the object's Animator from its start.
/// </summary>
public class AnimatedUI : MonoBehaviour
{
    public string m_StateName;

    public void StartPlay()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play(m_StateName, 0, 0f);
        }
    }
}
