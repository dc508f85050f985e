using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the battle tutorial, a scene of its own played alone: it shows the object of the current
/// step (its children Step0 ... Step17, one active at a time), spawns and removes the tutorial's
/// ships, shows their markers and locks, and answers locally what the battle asks the server for
/// (the ships' orders, the shells' hits). It moves on where the steps' own code does not: the
/// officer's dialog tapped in the telling steps, the target zone reached in step 8. When the server
/// has recorded the tutorial done, the lobby loads.
/// </summary>
public class TutorialManager : NFLSceneManager
{
    /// <summary>The steps after which a tap on the officer's dialog goes on to the next.</summary>
    private static readonly Step[] DialogSteps = { Step.Step3, Step.Step4, Step.Step10, Step.Step16 };

    /// <summary>The steps in which the player fires (the weapon buttons are shown).</summary>
    private static readonly Step[] FireSteps = { Step.Step6, Step.Step12, Step.Step14 };

    public const string TargetZoneName = "TargetZone(Clone)";

    public List<ShipPlayer> FriendShips = new List<ShipPlayer>();
    public List<ShipPlayer> EnemyShipsFirst = new List<ShipPlayer>();
    public List<ShipPlayer> EnemyShipsSecond = new List<ShipPlayer>();
    public List<ShipPlayer> EnemyShipsThird = new List<ShipPlayer>();

    /// <summary>How near the player's ship must come to the target zone of step 8.</summary>
    public float TargetZoneRadius = 60f;
    /// <summary>Seconds between shells while the fire button is held.</summary>
    public float FireInterval = 0.1f;
    /// <summary>How far from the crosshair, in parts of the screen's width, a ship is still hit.</summary>
    public float HitRadius = 0.05f;

    private Step m_CurrentStep;
    private GameObject m_FireButton;
    private bool m_Firing;
    private float m_FireTimer;
    private int m_HitID;

    public Step CurrentStep
    {
        get { return m_CurrentStep; }
        set
        {
            Transform old = transform.Find(m_CurrentStep.ToString());
            if (old != null && value != m_CurrentStep)
            {
                old.gameObject.SetActive(false);
            }
            m_CurrentStep = value;
            Debug.Log("Tutorial " + value);
            if (System.Array.IndexOf(FireSteps, value) >= 0)
            {
                WeaponControl weapons = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
                weapons.gameObject.SetActive(true);
                weapons.transform.Find("Reload").gameObject.SetActive(true);
                weapons.transform.Find("FireButton").gameObject.SetActive(true);
            }
            transform.Find(value.ToString()).gameObject.SetActive(true);
        }
    }

    private void Start()
    {
        singleScene = true;
        EventClass.AddListener(SToCEventCode.AchieveCompleted, _receiveAchieveCompleted);
        UGUIListener.Get(UIManager.ins.GetCompByName<TutorialDialog>("Dialog").gameObject).onClick = _onClickDialog;
        m_FireButton = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").transform.Find("FireButton").gameObject;
        UGUIListener fire = UGUIListener.Get(m_FireButton);
        fire.onDown = go => m_Firing = true;
        fire.onUp = go => m_Firing = false;
        CurrentStep = Step.Step0;
    }

    private new void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.AchieveCompleted, _receiveAchieveCompleted);
        base.OnDestroy();
    }

    /// <summary>Moves to the step after the delay.</summary>
    public void SetCurrentStep(float delay, Step step)
    {
        StartCoroutine(_setCurrentStep(delay, step));
    }

    private IEnumerator _setCurrentStep(float delay, Step step)
    {
        yield return new WaitForSeconds(delay);
        CurrentStep = step;
    }

    /// <summary>The spawned ship of that name (a prefab's copy, "Name(Clone)"); null if none.</summary>
    public Wars_ShipLocalValue GetShip(string shipName)
    {
        foreach (Wars_ShipLocalValue ship in _spawnedShips())
        {
            if (ship.name == shipName)
            {
                return ship;
            }
        }
        return null;
    }

    private List<Wars_ShipLocalValue> _spawnedShips()
    {
        List<Wars_ShipLocalValue> ships = new List<Wars_ShipLocalValue>();
        foreach (List<ShipPlayer> group in new[] { FriendShips, EnemyShipsFirst, EnemyShipsSecond, EnemyShipsThird })
        {
            foreach (ShipPlayer slot in group)
            {
                if (slot.GetShipComp() != null)
                {
                    ships.Add(slot.GetShipComp());
                }
            }
        }
        return ships;
    }

    /// <summary>Spawns the friendly ships not yet at sea, at their places, at the scale.</summary>
    public void InitFriendShips(float scale)
    {
        _spawn(FriendShips, Vector3.zero, scale);
    }

    public void InitEnemyShipsFirst(Wars_ShipLocalValue around, float scale)
    {
        _spawn(EnemyShipsFirst, around.transform.position, scale);
    }

    public void InitEnemyShipsSecond(Wars_ShipLocalValue around, float scale)
    {
        _spawn(EnemyShipsSecond, around.transform.position, scale);
    }

    public void InitEnemyShipsThird(Wars_ShipLocalValue around, float scale)
    {
        _spawn(EnemyShipsThird, around.transform.position, scale);
    }

    private void _spawn(List<ShipPlayer> group, Vector3 around, float scale)
    {
        foreach (ShipPlayer slot in group)
        {
            slot.Spawn(around, scale);
        }
    }

    public void DestroyEnemyShipsFirst()
    {
        _destroy(EnemyShipsFirst);
    }

    public void DestroyEnemyShipsSecond()
    {
        _destroy(EnemyShipsSecond);
    }

    private void _destroy(List<ShipPlayer> group)
    {
        foreach (ShipPlayer slot in group)
        {
            if (slot.GetShipComp() != null)
            {
                TargetingSystem._ins._targets.Remove(slot.GetShipComp());
                ResetLockedTarget(slot.GetShipComp());
            }
            slot.DestroyShip();
        }
    }

    /// <summary>Shows every ship's marker (each a lockable target with its HP bar), or clears them.</summary>
    public void DisplayAllShipMarkers(bool show)
    {
        foreach (Wars_ShipLocalValue ship in _spawnedShips())
        {
            if (show)
            {
                TargetingSystem.RegistLockableTarget(ship);
            }
            if (TargetingSystem.GetTargetMarker(ship) != null && TargetingSystem.GetTargetMarker(ship).HPBAR != null)
            {
                TargetingSystem.GetTargetMarker(ship).HPBAR.gameObject.SetActive(show);
            }
        }
        if (!show)
        {
            TargetingSystem._ins.ClearTargets();
        }
    }

    public void SetLockedTarget(Wars_ShipLocalValue ship)
    {
        TargetingSystem.SetLockTarget(ship);
    }

    /// <summary>Drops the lock if it is on that ship.</summary>
    public void ResetLockedTarget(Wars_ShipLocalValue ship)
    {
        if (ship != null && TargetingSystem.GetLockedTarget() == ship)
        {
            TargetingSystem.SetLockTarget(null);
        }
    }

    private void _onClickDialog(GameObject go)
    {
        if (System.Array.IndexOf(DialogSteps, CurrentStep) >= 0)
        {
            CurrentStep = CurrentStep + 1;
        }
    }

    private void Update()
    {
        // Alone at sea: every ship sails by its own orders (the server's echo in a battle).
        foreach (Wars_ShipLocalValue ship in _spawnedShips())
        {
            ship.GetComponent<Wars_ShipManager>().SetOrders(ship.objectSpeed, ship.turnAngle);
        }
        if (CurrentStep == Step.Step8 && player != null)
        {
            GameObject zone = GameObject.Find(TargetZoneName);
            if (zone != null && Vector3.Distance(new Vector3(zone.transform.position.x, 0f, zone.transform.position.z), player.transform.position) <= TargetZoneRadius)
            {
                CurrentStep = Step.Step9;
            }
        }
        // A hidden fire button is let go.
        m_Firing = m_Firing && m_FireButton.activeInHierarchy;
        m_FireTimer -= Time.deltaTime;
        if (m_Firing && player != null && m_FireTimer <= 0f)
        {
            m_FireTimer = FireInterval;
            Wars_ShipLocalValue target = _aimedShip();
            if (target != null)
            {
                RequestConfirmHit(player.seatID, target.seatID, 0, ++m_HitID);
            }
        }
    }

    private void LateUpdate()
    {
        // The camera watches the ship the steps hand the player.
        observer = player;
    }

    /// <summary>The ship under the crosshair: the nearest on screen within the hit radius.</summary>
    private Wars_ShipLocalValue _aimedShip()
    {
        Vector3 aim = UIManager.ins.GetCompByName<TutorialCrossShair>("Crosshair_Main").transform.position;
        Wars_ShipLocalValue best = null;
        float bestDistance = Screen.width * HitRadius;
        foreach (Wars_ShipLocalValue ship in _spawnedShips())
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(ship.transform.position);
            float distance = (new Vector2(screen.x, screen.y) - new Vector2(aim.x, aim.y)).magnitude;
            if (ship != player && screen.z > 0f && distance <= bestDistance)
            {
                best = ship;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>The tutorial's shell hits where it was aimed: the enemy counts it.</summary>
    public override void ConfirmHit(int shooterSeatID, int targetSeatID, int hitPart, int hitID)
    {
        foreach (Wars_ShipLocalValue ship in _spawnedShips())
        {
            TutorialEnemyCheckBullets check = ship.GetComponent<TutorialEnemyCheckBullets>();
            if (ship.seatID == targetSeatID && check != null && check.enabled)
            {
                check.OnHit();
            }
        }
    }

    /// <summary>The server recorded the tutorial done: the player reaches its level (the lobby shows
    /// what the level unlocks) and goes on to the lobby.</summary>
    private void _receiveAchieveCompleted(SessionData sd)
    {
        MsgClass.Ans_AchieveCompleted msg = sd.getData<MsgClass.Ans_AchieveCompleted>();
        Wars_Values.p_data.progress = msg.progress;
        Wars_Values.p_data.SetLevel(msg.level);
        ChangeScenePanel.ChangeScene("Menu");
    }
}
