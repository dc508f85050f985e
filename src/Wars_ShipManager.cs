using UnityEngine;

/// <summary>
/// Sails a ship: it sends the player's speed and rudder orders to the server and steers the ship by
/// the orders the server passes back (the ship's speed closes on the order, and the rudder turns the
/// ship in proportion to the speed it makes).
/// </summary>
public class Wars_ShipManager : MonoBehaviour
{
    /// <summary>How often changed orders go to the server, in seconds.</summary>
    public const float SendInterval = 0.1f;

    /// <summary>How fast the ship gains or loses speed, world units per second per second.</summary>
    public float m_Acceleration = 3f;

    private Wars_ShipLocalValue m_Ship;
    private float m_OrderSpeed;
    private float m_OrderTurn;
    private float m_SentSpeed;
    private float m_SentTurn;
    private float m_SendTimer;
    private bool m_SunkShown;

    private void Awake()
    {
        m_Ship = GetComponent<Wars_ShipLocalValue>();
        NFL_BehaviourUpdateManager.RegisterShipUpdate(this);
    }

    /// <summary>The orders the server passed on for this ship.</summary>
    public void SetOrders(float objectSpeed, float turnAngle)
    {
        m_OrderSpeed = Mathf.Clamp(objectSpeed, -1f, 1f);
        m_OrderTurn = Mathf.Clamp(turnAngle, -1f, 1f);
    }

    public void BehaviourUpdate()
    {
        if (m_Ship == NFLSceneManager.player)
        {
            SendOrders();
        }
        if (m_SunkShown && !m_Ship.sunk)
        {
            // Back at sea: the player watches and commands the own ship again.
            m_SunkShown = false;
            BattleCamera._ins.HideCutShipPanel();
            NFLSceneManager.observer = m_Ship;
            ArmorSystem.UpdateArmorSystem();
        }
        if (m_Ship.sunk || m_Ship.shipData == null)
        {
            // The player whose ship sank watches the teammates (the spectating buttons appear).
            if (m_Ship.sunk && !m_SunkShown && m_Ship == NFLSceneManager.player && BattleCamera._ins != null)
            {
                m_SunkShown = true;
                BattleCamera._ins.ShowCutShipPanel();
            }
            m_Ship.trueSpeed = 0f;
            return;
        }
        float maxSpeed = m_Ship.shipData.maxSpeed;
        m_Ship.trueSpeed = Mathf.MoveTowards(m_Ship.trueSpeed, m_OrderSpeed * maxSpeed, m_Acceleration * Time.deltaTime);
        if (maxSpeed > 0f)
        {
            float turn = m_OrderTurn * m_Ship.shipData.turnRate * (m_Ship.trueSpeed / maxSpeed) * Time.deltaTime;
            transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y + turn, 0f);
        }
        transform.position += transform.forward * (m_Ship.trueSpeed * Time.deltaTime);
    }

    public void BehaviourFixedUpdate()
    {
    }

    public void BehaviourLateUpdate()
    {
    }

    private void SendOrders()
    {
        m_SendTimer -= Time.deltaTime;
        if (m_SendTimer > 0f || (m_Ship.objectSpeed == m_SentSpeed && m_Ship.turnAngle == m_SentTurn))
        {
            return;
        }
        m_SentSpeed = m_Ship.objectSpeed;
        m_SentTurn = m_Ship.turnAngle;
        m_SendTimer = SendInterval;
        NetManager.Send(new MsgClass.Req_ShipControl { objectSpeed = m_SentSpeed, turnAngle = m_SentTurn }, CToSEventCode.CToS_ShipControl, null);
    }

    /// <summary>The ship takes the speed order.</summary>
    public void ChangeShipSpeed(float objectSpeed)
    {
        m_Ship.objectSpeed = objectSpeed;
    }

    /// <summary>The ship steers toward the target at the target's speed order.</summary>
    public void FollowTargetShip(Wars_ShipLocalValue target)
    {
        Vector3 to = target.transform.position - transform.position;
        float angle = Mathf.DeltaAngle(transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        m_Ship.turnAngle = Mathf.Clamp(angle / 45f, -1f, 1f);
        m_Ship.objectSpeed = target.objectSpeed;
    }
}
