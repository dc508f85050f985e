using UnityEngine;

/// <summary>
/// A shell or torpedo in flight, moved by NFL_BehaviourUpdateManager once it is registered there.
/// </summary>
public class Wars_BulletsControl : MonoBehaviour
{
    public virtual void BehaviourUpdate()
    {
    }

    public virtual void BehaviourFixedUpdate()
    {
    }

    public virtual void BehaviourLateUpdate()
    {
    }
}
