/*
 * Drives per-frame callbacks for ships, bullets, plane squads, planes and LOD handlers from one
 * lazily created component rather than from each object's own Unity messages. Objects call a
 * static Register method, which creates the shared instance through CheckIns on first use, adds
 * the object to a list once and rebuilds an array snapshot of that list. Update, FixedUpdate,
 * LateUpdate and OnPreCull then walk those arrays and call the matching Behaviour method on every
 * entry whose GameObject is active in the hierarchy. Nothing is ever removed, and OnDestroy drops
 * the instance so the next registration builds a new one.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class NFL_BehaviourUpdateManager : MonoBehaviour
{
    /// <summary>
    /// Sets the static instance and allocates the empty lists; this must run before any Register
    /// method touches _ins, which CheckIns ensures by calling it right after AddComponent.
    /// </summary>
    private void InitializeManager()
    {
        NFL_BehaviourUpdateManager._ins = this;
        this.m_lods = new List<NFL_MovingObjectLodHandler>();
        this.m_ships = new List<Wars_ShipManager>();
        this.m_squadron = new List<NFL_PlaneSquad>();
        this.m_planes = new List<NFL_PlaneAnimation>();
        this.m_bullets = new List<Wars_BulletsControl>();
    }

    /// <summary>
    /// Clears the static reference first so a later Register call makes a fresh manager instead of
    /// reusing this destroyed one, then empties the lists and drops the arrays with their flags
    /// turned off.
    /// </summary>
    private void OnDestroy()
    {
        NFL_BehaviourUpdateManager._ins = null;
        this.m_updateLOD = false;
        this.m_lods.Clear();
        this.m_lods = null;
        this.m_lodUpdate = null;
        this.m_updateBullets = false;
        this.m_bullets.Clear();
        this.m_bullets = null;
        this.m_bulletUpdate = null;
        this.m_updateShip = false;
        this.m_ships.Clear();
        this.m_ships = null;
        this.m_shipUpdate = null;
        this.m_updatePlanes = false;
        this.m_planes.Clear();
        this.m_planes = null;
        this.m_planeUpdate = null;
        this.m_updateSquadron = false;
        this.m_squadron.Clear();
        this.m_squadron = null;
        this.m_squadronUpdate = null;
    }

    /// <summary>
    /// Registers a LOD handler for the OnPreCull pass and ignores duplicates. The array is rebuilt
    /// from the list each time, so with two handlers already registered a third gives a new array
    /// of length 3 holding list entries 0 to 2 in registration order.
    /// </summary>
    public static void RegisterLODUpdate(NFL_MovingObjectLodHandler lod)
    {
        NFL_BehaviourUpdateManager.CheckIns();
        if (NFL_BehaviourUpdateManager._ins.m_lods.Contains(lod))
        {
            return;
        }
        NFL_BehaviourUpdateManager._ins.m_lods.Add(lod);
        NFL_BehaviourUpdateManager._ins.m_lodUpdate = null;
        NFL_BehaviourUpdateManager._ins.m_lodUpdate = new NFL_MovingObjectLodHandler[NFL_BehaviourUpdateManager._ins.m_lods.Count];
        for (int i = 0; i < NFL_BehaviourUpdateManager._ins.m_lodUpdate.Length; i++)
        {
            NFL_BehaviourUpdateManager._ins.m_lodUpdate[i] = NFL_BehaviourUpdateManager._ins.m_lods[i];
        }
        // The flag stays false until the first registration, which keeps OnPreCull away from the
        // still-null array.
        NFL_BehaviourUpdateManager._ins.m_updateLOD = true;
    }

    /// <summary>
    /// Same add-once and rebuild pattern as the LOD registration, feeding the Update, FixedUpdate
    /// and LateUpdate passes.
    /// </summary>
    public static void RegisterShipUpdate(Wars_ShipManager ship)
    {
        NFL_BehaviourUpdateManager.CheckIns();
        if (NFL_BehaviourUpdateManager._ins.m_ships.Contains(ship))
        {
            return;
        }
        NFL_BehaviourUpdateManager._ins.m_ships.Add(ship);
        NFL_BehaviourUpdateManager._ins.m_shipUpdate = null;
        NFL_BehaviourUpdateManager._ins.m_shipUpdate = new Wars_ShipManager[NFL_BehaviourUpdateManager._ins.m_ships.Count];
        for (int i = 0; i < NFL_BehaviourUpdateManager._ins.m_shipUpdate.Length; i++)
        {
            NFL_BehaviourUpdateManager._ins.m_shipUpdate[i] = NFL_BehaviourUpdateManager._ins.m_ships[i];
        }
        NFL_BehaviourUpdateManager._ins.m_updateShip = true;
    }

    /// <summary>
    /// Squadrons are driven only from Update; they get no fixed or late callback.
    /// </summary>
    public static void RegisterSquadronUpdate(NFL_PlaneSquad squadron)
    {
        NFL_BehaviourUpdateManager.CheckIns();
        if (NFL_BehaviourUpdateManager._ins.m_squadron.Contains(squadron))
        {
            return;
        }
        NFL_BehaviourUpdateManager._ins.m_squadron.Add(squadron);
        NFL_BehaviourUpdateManager._ins.m_squadronUpdate = null;
        NFL_BehaviourUpdateManager._ins.m_squadronUpdate = new NFL_PlaneSquad[NFL_BehaviourUpdateManager._ins.m_squadron.Count];
        for (int i = 0; i < NFL_BehaviourUpdateManager._ins.m_squadronUpdate.Length; i++)
        {
            NFL_BehaviourUpdateManager._ins.m_squadronUpdate[i] = NFL_BehaviourUpdateManager._ins.m_squadron[i];
        }
        NFL_BehaviourUpdateManager._ins.m_updateSquadron = true;
    }

    /// <summary>
    /// Planes, like squadrons, receive only the Update callback.
    /// </summary>
    public static void RegisterPlaneUpdate(NFL_PlaneAnimation plane)
    {
        NFL_BehaviourUpdateManager.CheckIns();
        if (NFL_BehaviourUpdateManager._ins.m_planes.Contains(plane))
        {
            return;
        }
        NFL_BehaviourUpdateManager._ins.m_planes.Add(plane);
        NFL_BehaviourUpdateManager._ins.m_planeUpdate = null;
        NFL_BehaviourUpdateManager._ins.m_planeUpdate = new NFL_PlaneAnimation[NFL_BehaviourUpdateManager._ins.m_planes.Count];
        for (int i = 0; i < NFL_BehaviourUpdateManager._ins.m_planeUpdate.Length; i++)
        {
            NFL_BehaviourUpdateManager._ins.m_planeUpdate[i] = NFL_BehaviourUpdateManager._ins.m_planes[i];
        }
        NFL_BehaviourUpdateManager._ins.m_updatePlanes = true;
    }

    /// <summary>
    /// Bullets get all three of Update, FixedUpdate and LateUpdate, each run after the ships in the
    /// same pass.
    /// </summary>
    public static void RegisterBulletUpdate(Wars_BulletsControl bullet)
    {
        NFL_BehaviourUpdateManager.CheckIns();
        if (NFL_BehaviourUpdateManager._ins.m_bullets.Contains(bullet))
        {
            return;
        }
        NFL_BehaviourUpdateManager._ins.m_bullets.Add(bullet);
        NFL_BehaviourUpdateManager._ins.m_bulletUpdate = null;
        NFL_BehaviourUpdateManager._ins.m_bulletUpdate = new Wars_BulletsControl[NFL_BehaviourUpdateManager._ins.m_bullets.Count];
        for (int i = 0; i < NFL_BehaviourUpdateManager._ins.m_bulletUpdate.Length; i++)
        {
            NFL_BehaviourUpdateManager._ins.m_bulletUpdate[i] = NFL_BehaviourUpdateManager._ins.m_bullets[i];
        }
        NFL_BehaviourUpdateManager._ins.m_updateBullets = true;
    }

    /// <summary>
    /// Order within a frame is fixed: ships, then bullets, then squadrons, then planes, each in
    /// registration order.
    /// </summary>
    private void Update()
    {
        if (this.m_updateShip)
        {
            for (int i = 0; i < this.m_shipUpdate.Length; i++)
            {
                // Inactive objects stay registered and are simply skipped; they receive calls
                // again once reactivated.
                if (this.m_shipUpdate[i].gameObject.activeInHierarchy)
                {
                    this.m_shipUpdate[i].BehaviourUpdate();
                }
            }
        }
        if (this.m_updateBullets)
        {
            for (int j = 0; j < this.m_bulletUpdate.Length; j++)
            {
                if (this.m_bulletUpdate[j].gameObject.activeInHierarchy)
                {
                    this.m_bulletUpdate[j].BehaviourUpdate();
                }
            }
        }
        if (this.m_updateSquadron)
        {
            for (int k = 0; k < this.m_squadronUpdate.Length; k++)
            {
                if (this.m_squadronUpdate[k].gameObject.activeInHierarchy)
                {
                    this.m_squadronUpdate[k].BehaviourUpdate();
                }
            }
        }
        if (this.m_updatePlanes)
        {
            for (int l = 0; l < this.m_planeUpdate.Length; l++)
            {
                if (this.m_planeUpdate[l].gameObject.activeInHierarchy)
                {
                    this.m_planeUpdate[l].BehaviourUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Only ships and bullets take part in the physics step, ships first.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.m_updateShip)
        {
            for (int i = 0; i < this.m_shipUpdate.Length; i++)
            {
                if (this.m_shipUpdate[i].gameObject.activeInHierarchy)
                {
                    this.m_shipUpdate[i].BehaviourFixedUpdate();
                }
            }
        }
        if (this.m_updateBullets)
        {
            for (int j = 0; j < this.m_bulletUpdate.Length; j++)
            {
                if (this.m_bulletUpdate[j].gameObject.activeInHierarchy)
                {
                    this.m_bulletUpdate[j].BehaviourFixedUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Only ships and bullets get the late pass, ships first.
    /// </summary>
    private void LateUpdate()
    {
        if (this.m_updateShip)
        {
            for (int i = 0; i < this.m_shipUpdate.Length; i++)
            {
                if (this.m_shipUpdate[i].gameObject.activeInHierarchy)
                {
                    this.m_shipUpdate[i].BehaviourLateUpdate();
                }
            }
        }
        if (this.m_updateBullets)
        {
            for (int j = 0; j < this.m_bulletUpdate.Length; j++)
            {
                if (this.m_bulletUpdate[j].gameObject.activeInHierarchy)
                {
                    this.m_bulletUpdate[j].BehaviourLateUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Unity sends OnPreCull only to scripts on a Camera, so LOD handlers are driven here only when
    /// the manager was added to Camera.main, once per render of that camera just before culling.
    /// </summary>
    private void OnPreCull()
    {
        if (this.m_updateLOD)
        {
            for (int i = 0; i < this.m_lodUpdate.Length; i++)
            {
                if (this.m_lodUpdate[i].gameObject.activeInHierarchy)
                {
                    this.m_lodUpdate[i].RenderBehaviourUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Lazily creates the singleton on the main camera's GameObject when one exists, otherwise on a
    /// new GameObject named UpdateManager hidden from the Hierarchy window; does nothing once _ins
    /// is set.
    /// </summary>
    private static void CheckIns()
    {
        if (NFL_BehaviourUpdateManager._ins == null)
        {
            if (Camera.main != null)
            {
                Camera.main.gameObject.AddComponent<NFL_BehaviourUpdateManager>().InitializeManager();
            }
            else
            {
                NFL_BehaviourUpdateManager manager = new GameObject("UpdateManager").AddComponent<NFL_BehaviourUpdateManager>();
                manager.gameObject.hideFlags = HideFlags.HideInHierarchy;
                manager.InitializeManager();
            }
        }
    }

    /// <summary>
    /// Shared instance used by every static Register method; null before the first registration and
    /// after OnDestroy.
    /// </summary>
    private static NFL_BehaviourUpdateManager _ins;

    /// <summary>
    /// Each group below has a flag, a list and an array: the list holds unique registrations, the
    /// array is the snapshot the loops iterate, and the flag marks that the array exists and has
    /// entries.
    /// </summary>
    private bool m_updateLOD;

    private List<NFL_MovingObjectLodHandler> m_lods;

    private NFL_MovingObjectLodHandler[] m_lodUpdate;

    private bool m_updateShip;

    private List<Wars_ShipManager> m_ships;

    private Wars_ShipManager[] m_shipUpdate;

    private bool m_updateBullets;

    private List<Wars_BulletsControl> m_bullets;

    private Wars_BulletsControl[] m_bulletUpdate;

    private bool m_updateSquadron;

    private List<NFL_PlaneSquad> m_squadron;

    private NFL_PlaneSquad[] m_squadronUpdate;

    private bool m_updatePlanes;

    private List<NFL_PlaneAnimation> m_planes;

    private NFL_PlaneAnimation[] m_planeUpdate;
}
