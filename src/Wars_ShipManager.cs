using UnityEngine;

/// <summary>
/// Sails a ship: NFL_BehaviourUpdateManager moves it each frame at the speed it makes.
/// </summary>
public class Wars_ShipManager : MonoBehaviour
{
    private Wars_ShipLocalValue m_Ship;

    private void Awake()
    {
        m_Ship = GetComponent<Wars_ShipLocalValue>();
        NFL_BehaviourUpdateManager.RegisterShipUpdate(this);
    }

    public void BehaviourUpdate()
    {
        transform.position += transform.forward * (m_Ship.trueSpeed * Time.deltaTime);
    }

    public void BehaviourFixedUpdate()
    {
    }

    public void BehaviourLateUpdate()
    {
    }
}
