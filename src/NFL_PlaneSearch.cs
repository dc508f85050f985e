using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A squad's look-out for enemy planes: while searching, TargetPlane is the nearest flying squad of
/// another team within the alert range, or null.
/// </summary>
public class NFL_PlaneSearch : MonoBehaviour
{
    private List<NFL_PlaneSquad> m_Squads;
    private Wars_ShipLocalValue m_Ship;
    private NFL_PlaneSquad m_Self;
    private float m_Range;

    public bool SearchForPlanes { get; set; }

    public NFL_PlaneSquad TargetPlane { get; private set; }

    /// <summary>squads: every squad of the battle; ship and self: the searching squad and its carrier.</summary>
    public void SetPlaneSearcherByPlane(List<NFL_PlaneSquad> squads, Wars_ShipLocalValue ship, NFL_PlaneSquad self, float alertRange)
    {
        m_Squads = squads;
        m_Ship = ship;
        m_Self = self;
        m_Range = alertRange;
    }

    public void SetAttackRange(float range)
    {
        m_Range = range;
    }

    public void SetSearchPlane(bool search)
    {
        SearchForPlanes = search;
        if (!search)
        {
            TargetPlane = null;
        }
    }

    public void BehaviourUpdate()
    {
        TargetPlane = null;
        if (!SearchForPlanes || m_Squads == null)
        {
            return;
        }
        float nearest = m_Range * m_Range;
        foreach (NFL_PlaneSquad squad in m_Squads)
        {
            if (squad == null || squad == m_Self || !squad.IsFlying || squad.shipValue == null || squad.shipValue.playerTeam == m_Ship.playerTeam)
            {
                continue;
            }
            Vector3 d = squad.transform.position - m_Self.transform.position;
            float distance = d.x * d.x + d.z * d.z;
            if (distance <= nearest)
            {
                nearest = distance;
                TargetPlane = squad;
            }
        }
    }
}
