using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's targets: the lockable ships with their markers, the player's locked target, the
/// enemies and teammates, and the aim assist that ranges the locked target while it is within the
/// guns' reach.
/// </summary>
public class TargetingSystem : MonoBehaviour
{
    public static TargetingSystem _ins;

    public Dictionary<Wars_ShipLocalValue, TargetMarker> _targets = new Dictionary<Wars_ShipLocalValue, TargetMarker>();

    private Wars_ShipLocalValue m_LockedTarget;
    private bool m_IsOverRangeMax;

    /// <summary>The auto-aim button: each click aims the camera at the next-nearest enemy in sight.</summary>
    public GameObject m_AutoAimBtn;

    private void Awake()
    {
        _ins = this;
        UGUIListener.Get(m_AutoAimBtn).onClick = OnClickAutoAim;
    }

    private void OnClickAutoAim(GameObject go)
    {
        BattleCamera._ins.IsAutoAim = true;
        BattleCamera._ins.rulerMode = false;
        BattleCamera._ins.ResetTime();
        BattleCamera._ins.SetAutoLockAim();
    }

    private void OnDestroy()
    {
        if (_ins == this)
        {
            _ins = null;
        }
    }

    public static void RegistLockableTarget(Wars_ShipLocalValue ship)
    {
        if (!_ins._targets.ContainsKey(ship))
        {
            _ins._targets.Add(ship, new TargetMarker { ship = ship });
        }
    }

    public static TargetMarker GetTargetMarker(Wars_ShipLocalValue ship)
    {
        TargetMarker marker;
        return _ins != null && _ins._targets.TryGetValue(ship, out marker) ? marker : null;
    }

    /// <summary>The locked ship; a lock on a ship that sank is dropped.</summary>
    public static Wars_ShipLocalValue GetLockedTarget()
    {
        if (_ins == null || _ins.m_LockedTarget == null)
        {
            return null;
        }
        if (_ins.m_LockedTarget.sunk)
        {
            _ins.m_LockedTarget = null;
        }
        return _ins.m_LockedTarget;
    }

    public static void SetLockTarget(Wars_ShipLocalValue ship)
    {
        _ins.m_LockedTarget = ship;
        SetIsOverRange();
    }

    /// <summary>The ships of the other team than the player's, sunk or afloat (the camera keeps the list
    /// and passes over the sunk ones itself).</summary>
    public static List<Wars_ShipLocalValue> GetEnemyPlayerTargetList()
    {
        List<Wars_ShipLocalValue> list = new List<Wars_ShipLocalValue>();
        foreach (Wars_ShipLocalValue ship in _ins._targets.Keys)
        {
            if (ship.playerTeam != NFLSceneManager.player.playerTeam)
            {
                list.Add(ship);
            }
        }
        return list;
    }

    /// <summary>The ships of the team, the player's own included.</summary>
    public static List<Wars_ShipLocalValue> GetPlayerTeamTargetList(int team)
    {
        List<Wars_ShipLocalValue> list = new List<Wars_ShipLocalValue>();
        foreach (Wars_ShipLocalValue ship in _ins._targets.Keys)
        {
            if (ship.playerTeam == team)
            {
                list.Add(ship);
            }
        }
        return list;
    }

    /// <summary>Where to aim at the locked target: the ship's place on the sea.</summary>
    public static Vector3 GetPreAimPosition()
    {
        Wars_ShipLocalValue target = GetLockedTarget();
        if (target == null)
        {
            return NFLSceneManager.player.transform.position;
        }
        Vector3 pos = target.transform.position;
        pos.y = OceanControlSystem.waveHeight;
        return pos;
    }

    /// <summary>The distance to the locked target while it is within the guns' range (the assist);
    /// false without a lock, out of range, or while the assist is off.</summary>
    public static bool GetAssistRange(out float range)
    {
        range = 0f;
        Wars_ShipLocalValue target = GetLockedTarget();
        if (target == null || _ins.m_IsOverRangeMax)
        {
            return false;
        }
        range = Vector3.Distance(target.transform.position, NFLSceneManager.player.transform.position);
        return range <= WeaponControl.GetPlayerCurrentGunRange();
    }

    /// <summary>Ranges the locked target again (the assist back on).</summary>
    public static void SetIsOverRange()
    {
        if (_ins != null)
        {
            _ins.m_IsOverRangeMax = false;
        }
    }

    /// <summary>Takes the assist off until the target is ranged again.</summary>
    public static void SetIsOverRangeMax()
    {
        if (_ins != null)
        {
            _ins.m_IsOverRangeMax = true;
        }
    }

    /// <summary>No ship is a lockable target any more.</summary>
    public void ClearTargets()
    {
        _targets.Clear();
    }
}
