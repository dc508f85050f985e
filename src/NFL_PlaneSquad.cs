/*
 * Runs one carrier air squadron from deck preparation through flight and attack to landing or
 * loss. Server state arrives in SquadInfo, and SetSquadStatus rebuilds from it the hangar plane
 * animations, the runway and hangar reservations on the owning ship, the formation members and the
 * move state. BehaviourUpdate is driven by the update manager that Awake registers with, and each
 * call advances the MoveType state machine in MovementLogic, integrates motion in PlaneMovement
 * and steers the wingmen to formation slots. Command methods such as MoveToPosition or
 * BombingTarget change the move type only while _allowControl is set. Attacks, takeoff and landing
 * go to NFLSceneManager as requests, and the results come back through SquadPlaneHasTakeoff,
 * SquadAttackWithWeapon, SquadChangeHP and SquadFinishLand.
 */
using UnityEngine;
using System.Collections.Generic;

public class NFL_PlaneSquad : NFL_PlaneMovement
{
    public NFL_PlaneAnimation p_an;
    public NFL_PlaneData PlaneData;
    public NFL_PlaneWeapon WeaponData;
    public NFL_HangerAnimation The_Hanger;
    public Wars_ShipLocalValue shipValue;
    public NFL_PlaneFormation FlyingFormation;
    public NFL_PlaneSearch PlaneSearcher;
    /// <summary>
    /// One list per runway index holding the formation member numbers that take off from that
    /// runway, kept in ascending order. The last entry is the final plane to leave that runway;
    /// when it leaves, CheckLastUseRunwayID lets ResetUsedRunway release the runway. SetSquadStatus
    /// rebuilds it with one list for each entry of the ship's RunwayTakeoffTime.
    /// </summary>
    public List<List<int>> RunwayLastPlane = new List<List<int>>();
    
    /// <summary>
    /// Identifies this squad in the ship's RunwayUsedSquad slots, where -1 marks a free slot, and
    /// in every request sent to NFLSceneManager.
    /// </summary>
    public int sqID = 0;    
    public int FlyingSquadID = 0;
    public bool IsVisiableByPlayer = false;

    [HideInInspector]
    public SquadInfoValue SquadInfo;

    public Transform Target;
    public Wars_ShipLocalValue EnemyShip;
    public NFL_PlaneSquad EnemyPlane;

    public float BombHeight = 0;

    /// <summary>
    /// Read through IsFlying. AirToAirAttack drops an enemy squad once that squad's IsFlying is
    /// false.
    /// </summary>
    public bool m_isFlying = false;

    

    private int m_currentWeaponType = 0;

    /// <summary>
    /// Derived in PerformanceInitialization as plane MaxSpeed / 11, minus the fuel and weapon
    /// penalties, and then floored at 3. The MaxSpeed property reports 1.12 times this value, while
    /// all internal motion uses the raw field.
    /// </summary>
    public float m_MaxSpeed = 0;
    public float m_MaxAngular = 0;
    public float m_Acc = 0;
    public float m_AngularResist = 0;
    public float m_AngularAcc = 0;
    /// <summary>
    /// The vertical rate PlaneMovement applies. Dive phases switch it to m_DiveRate, and
    /// ChangeMoveType and ResetStage set it back to m_ClimbOriginal, except that Landing sets it to
    /// three times m_ClimbOriginal.
    /// </summary>
    public float m_ClimbRate;
    public float m_ClimbOriginal;
    public float m_DiveRate;
    public float m_TrueClimb;
    public float m_ClimbAcc = 0;
    public float m_DiveAcc = 0;
    public float m_SightRange = 0;
    public float m_AlertRange = 0;
    public float m_AerialConceal = 0;
    public float m_AbsoluteAerialSight = 0;
    public float m_AerialSightRange = 0;
    public float m_AbsoluteSight = 0;

    /// <summary>
    /// Recomputed by most move cases as (speed − angular resist) / max angular × Rad2Deg, which is
    /// the radius of a full-rate turn: speed 20, resist 2 and 30°/s give 18 / 30 × 57.3 ≈ 34.4.
    /// CompareDistance2D compares against this value.
    /// </summary>
    public float MinTurningRadius = 0;

    


    /// <summary>
    /// Steering goal for the current move type. The squad always turns toward the heading computed
    /// from it, except while circling inside its radius.
    /// </summary>
    public Vector3 m_TargetPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Direction of the torpedo run. TorpedoRunPosition stores it, TorpedoPosition turns it into
    /// the reported drop heading, and TorpedoTarget reuses the field for its approach direction.
    /// </summary>
    public Vector3 m_Temp_TargetDir = new Vector3(0, 0, 0);
    /// <summary>
    /// Secondary reference point. In ReturningToBase and Landing it holds the approach point behind
    /// the landing spot while m_TargetPos walks around the carrier.
    /// </summary>
    public Vector3 m_Temp_TargetPos = new Vector3(0, 0, 0);
    public int m_planeInTheSky = 0;
    /// <summary>
    /// Planes still alive, computed as HP / max HP rounded up. SquadChangeHP and
    /// SquadAttackWithWeapon ignore planes at or beyond this index.
    /// </summary>
    public int m_remainPlanes = 0;
    /// <summary>
    /// Plane count at the previous HP update. SquadChangeHP compares it with the new count to
    /// detect losses and to return how many planes were lost.
    /// </summary>
    public int m_lastPlaneCount = 0;
    public int m_remainWeapons = 0;
    public int m_maxHP = 0;
    /// <summary>
    /// Set by PlaneSquadFiring for one second; BehaviourUpdate counts m_FiringTimer down and clears
    /// it. FiringMG reports it.
    /// </summary>
    public bool m_attacking = false;

    public float m_attackRange = 0;
    public float m_attackAngle = 0;
    /// <summary>
    /// Accumulates while an enemy squad stays inside the attack cone, and each full second sends
    /// one aerial attack request. Whenever the enemy is out of reach it is set to 0.5, so the first
    /// shot after the enemy is reacquired comes half a second later.
    /// </summary>
    public float m_attackTimer = 0;
    public float m_attackAngleDiff = 0;
    public float m_attackHeight = 0;

    public float m_weaponRange = 0;
    public float m_safeRange = 0;
    public float m_weaponSpeed = 0;
    public float m_dropSpeed = 0;
    public float m_spreadF = 0;
    public float m_spreadH = 0;
    public float m_FiringTimer = 0;
    /// <summary>
    /// Latch for the torpedo and bombing approaches, meaning the squad has reached the required
    /// height. ChangeMoveType clears it on every state change.
    /// </summary>
    public bool m_ReadyToAttack = false;

    /// <summary>
    /// Only IdleAttack lets AlertActions search for and engage enemy planes on its own.
    /// </summary>
    public AlertType m_CurrentAlert = AlertType.IdleAttack;
    /// <summary>
    /// Default state. Most of BehaviourUpdate returns early while the squad is landed here.
    /// </summary>
    public MoveType m_CurrentMoveType = MoveType.FinishLanding;
    /// <summary>
    /// Trails m_CurrentMoveType by one BehaviourUpdate. When the two differ, ChangeLastStage fires
    /// m_FinishDelegate, so subscribers see at most one change per frame, and a state entered and
    /// left within the same frame is never reported.
    /// </summary>
    public MoveType m_LastMoveType = MoveType.FinishLanding;
    CommandChangedResponse m_FinishDelegate;
    RemainPlanesWeaponChanged m_RemainChange;


    public enum AlertType { IdleAttack, MoveAttack, Aggressive, ReturnFireIdle, ReturnFireAny, IgnoreBattles }
    /// <summary>
    /// ChangeMoveType compares values numerically: the range MainPlaneTakeoff through
    /// ReturningToBase enables control. Inserting or reordering members shifts which states accept
    /// commands.
    /// </summary>
    public enum MoveType { FinishLanding, WaitForTakeOff, ReadyToTakeoff, MainPlaneTakeoff, Takeoff, Circling, MoveToPosition, EscortTarget, BombingPosition, BombingTarget, TorpedoPosition, TorpedoTarget, AirToAirAttack, ReturningToBase, Landing, MainPlaneLanding, RequestLanded, Elimated, OutOfFuel, SyncObject }

    /// <summary>
    /// Used by BombingTarget: 0 is the level approach and 1 is the dive and release. ChangeMoveType
    /// resets it to 0.
    /// </summary>
    public int m_MoveStage = 0;

    public bool m_Takeoff = false;
    /// <summary>
    /// Server time at which deck preparation ends, in the units of TimeSystem.GetServerTime.
    /// WaitingForTakeoff waits until the current time passes it.
    /// </summary>
    public int PreparationFinishTime = 0;
    public int minPosCount = 0;
    /// <summary>
    /// One entry per runway and hangar pair the squad is launched from. Index kk matches
    /// SquadInfo.planePreparationInfos[kk], and each entry holds the hangar plane animations for
    /// that pair.
    /// </summary>
    public List<UsedRunwaySquadData> SquadTakeoffQueue;
    /// <summary>
    /// Indexed by formation member number. Index 0 is the lead plane (MainPlane), whose transform
    /// the squad follows during takeoff and landing. The array length selects the formation layout.
    /// </summary>
    public NFL_HangerAnimation.HangerPlaneAnimate[] m_allplanes;
    /// <summary>
    /// Distinct runway ids the squad still occupies. WaitingForTakeoff checks each one,
    /// ResetUsedRunway removes them, and when the list is empty during Takeoff the squad moves on
    /// to EscortTarget.
    /// </summary>
    public List<int> SquadUsedRunway= new List<int>();
    

    public float FlightEndTime;

    public int m_seatID;
    public int m_ownerID;
    

    /// <summary>
    /// Set once the lead plane has left the deck in SquadPlaneHasTakeoff.
    /// </summary>
    public bool isSync = false;
    /// <summary>
    /// True after a position sync has arrived. SetSquadStatus uses it to snap planes into the air,
    /// and clears it for a ship owner once those decisions are made.
    /// </summary>
    public bool m_hasSync = false;
    /// <summary>
    /// False from SetSyncPositionInfo until the next SyncObject frame has copied the synced pose
    /// into m_Pos and m_Angle, so each sync snaps the squad only once.
    /// </summary>
    public bool m_SyncedPos = true;

    public Vector3 m_syncPos;
    public float m_syncRot;
    public float m_syncTargetSpeed;
    public float m_syncTargetAngle;
    public float m_syncTargetHeight;
    /// <summary>
    /// Set to 3.5 seconds by each sync. While it is positive, a SyncObject squad keeps integrating
    /// motion locally toward the synced targets, and after that it holds still.
    /// </summary>
    public float m_lastSyncTimer;

    public Matrix4x4 ToWorldMatrix;
    public float timer;
    /// <summary>
    /// Angle in degrees around the carrier for the return and landing orbit. It advances each call
    /// and wraps past 360.
    /// </summary>
    public float CircleTimer;
    /// <summary>
    /// Set while a landing or landing-finished request is in flight, so the request is not sent
    /// again. The failure callbacks clear it.
    /// </summary>
    public bool _cmdSend;
    /// <summary>
    /// Whether player commands are accepted. Only ChangeMoveType sets it, according to the new
    /// state.
    /// </summary>
    public bool _allowControl;

    /// <summary>
    /// Horizontal distance a released bomb travels: current horizontal speed × m_bombingTime.
    /// </summary>
    public float BombingDis;
    /// <summary>
    /// Horizontal distance covered while descending to drop height at m_DiveRate.
    /// </summary>
    public float DiveDis;
    /// <summary>
    /// Fall time of a weapon released at DropHeight with downward speed m_DiveRate, set in
    /// PerformanceInitialization.
    /// </summary>
    public float m_bombingTime;
    /// <summary>
    /// Horizontal distance and height lost while pitching from level into the dive. Both come from
    /// the frame simulation in PerformanceInitialization.
    /// </summary>
    public float m_diveChangingDis;
    public float m_diveChangingHeight;
    public float m_diveAnX;
    

    /// <summary>
    /// Pooled record of one runway and hangar pair used for a launch, together with the hangar
    /// plane animations placed there. ResetRunwaySquadData marks both ids as -1 but leaves
    /// thePlanes untouched, so callers empty it first.
    /// </summary>
    public class UsedRunwaySquadData
    {
        public int RunwayUsed;
        public int HangerUsed;
        public int order;
        public List<NFL_HangerAnimation.HangerPlaneAnimate> thePlanes;
        public UsedRunwaySquadData(int runwayUsed,int hangerUsed)
        {
            RunwayUsed = runwayUsed;
            HangerUsed = hangerUsed;
            order = 0;
            thePlanes = new List<NFL_HangerAnimation.HangerPlaneAnimate>();
        }

        public void ResetRunwaySquadData()
        {
            RunwayUsed = -1;
            HangerUsed = -1;
            order = 0;
        }
    }

    
    /// <summary>
    /// Pools shared by every squad through static fields. Items are taken from the front, so
    /// RemoveAt(0) shifts the remaining entries each time.
    /// </summary>
    static List<UsedRunwaySquadData> RunwaySquadDataPool = new List<UsedRunwaySquadData>();
    static List<MsgClass.PlanePreparationInfo> PlanePreparationPool = new List<MsgClass.PlanePreparationInfo>();
    /// <summary>
    /// A reused entry keeps its own thePlanes list, which SetSquadStatus empties before returning
    /// it. Only the runway and hangar ids are overwritten.
    /// </summary>
    static UsedRunwaySquadData GetRunwaySquadDataFromPool(int runwayUsed,int hangerUsed)
    {
        UsedRunwaySquadData t;
        if (RunwaySquadDataPool.Count == 0)
        {
            t = new UsedRunwaySquadData(runwayUsed, hangerUsed);
        }
        else
        {
            t = RunwaySquadDataPool[0];
            RunwaySquadDataPool.RemoveAt(0);
            t.RunwayUsed = runwayUsed;
            t.HangerUsed = hangerUsed;
        }
        return t;
    }

    

    static void ReturnRunwaySquadDataToPool(UsedRunwaySquadData d)
    {
        d.ResetRunwaySquadData();
        RunwaySquadDataPool.Add(d);
    }

    /// <summary>
    /// Drains the given list into the pool, resetting each entry on the way, and leaves the
    /// caller's list empty.
    /// </summary>
    static void ReturnRunwaySquadDataListToPool(List<UsedRunwaySquadData> d)
    {
        while (d.Count > 0)
        {
            d[0].ResetRunwaySquadData();
            RunwaySquadDataPool.Add(d[0]);
            d.RemoveAt(0);
        }
    }

    /// <summary>
    /// Reused packets keep the values from their last use. CheckDeckAvailable overwrites runwayID,
    /// hangerIndex and planeCount right away.
    /// </summary>
    static MsgClass.PlanePreparationInfo GetPlanePreparationInfoFromPool()
    {
        MsgClass.PlanePreparationInfo t;

        if (PlanePreparationPool.Count == 0)
        {
            t = new MsgClass.PlanePreparationInfo();
        }
        else
        {
            t = PlanePreparationPool[0];
            PlanePreparationPool.RemoveAt(0);
        }

        return t;
    }

    /// <summary>
    /// Packets go back without any reset, and the caller's list ends up empty.
    /// </summary>
    static void ReturnPlanePreparationInfoToPool(List<MsgClass.PlanePreparationInfo> d)
    {
        while (d.Count > 0)
        {
            PlanePreparationPool.Add(d[0]);
            d.RemoveAt(0);
        }
    }

    /// <summary>
    /// Status values as SetSquadStatus treats them: 1 puts the squad in WaitForTakeOff and, when
    /// counting, takes its planes and weapons from the ship's stock; 2 launches or restores flight;
    /// 3 lands on landingRunwayID; 4 ends in OutOfFuel or Elimated according to deathReason; 0
    /// leaves the move type unchanged.
    /// </summary>
    [System.Serializable]
    public struct SquadInfoValue
    {
        public int dataID;
        public int status;
        public int HP;
        /// <summary>
        /// Indices into the ship's CarriedPlaneData and CarriedPlaneWeaponData. A negative weapon
        /// index means no weapon. The counts are plane and weapon totals for the whole squad.
        /// </summary>
        public int shipPlaneIndex;
        public int shipPlaneCount;
        public int shipPlaneWeaponIndex;
        public int shipPlaneWeaponCount;
        public int landingRunwayID;
        public bool isPlugFuel;



        public int endFlyTime;
        public int endPreparetionTime;

        public int deathReason;///<0無特別原因 1無油 2被擊落
        public SquadPlaneValue[] planePreparationInfos;


        /// <summary>
        /// landingRunwayID starts at -1, meaning no runway is assigned, and HP starts at 0 until
        /// the server sets it.
        /// </summary>
        public SquadInfoValue(int dataID , int status , int shipPlaneIndex , int shipPlaneCount , int shipPlaneWeaponIndex , int shipPlaneWeaponCount , bool isPlugFuel, int endFlyTime , int endPreparetionTime , SquadPlaneValue[] planePreparationInfos)
        {
            this.dataID = dataID;
            this.status = status;
            this.shipPlaneIndex = shipPlaneIndex;
            this.shipPlaneCount = shipPlaneCount;
            this.shipPlaneWeaponIndex = shipPlaneWeaponIndex;
            this.shipPlaneWeaponCount = shipPlaneWeaponCount;
            this.isPlugFuel = isPlugFuel;
            this.endFlyTime = endFlyTime;
            this.endPreparetionTime = endPreparetionTime;
            this.planePreparationInfos = planePreparationInfos;
            this.landingRunwayID = -1;
            deathReason = 0;
            HP = 0;
        }
    }

    /// <summary>
    /// One hangar's share of a launch: the runway, the hangar's position in that runway's hangar
    /// list, and how many planes it holds.
    /// </summary>
    [System.Serializable]
    public struct SquadPlaneValue
    {
        public int runwayID;
        public int hangerIndex;
        public int planeCount;
        public SquadPlaneValue(int runwayID,int hangerIndex,int planeCount)
        {
            this.runwayID = runwayID;
            this.hangerIndex = hangerIndex;
            this.planeCount = planeCount;
        }
    }

    public Vector3 Position { get { return m_Pos; } }

    /// <summary>
    /// Becomes negative once the server time passes the end time.
    /// </summary>
    public float RemainFlightTime { get { return (float)(FlightEndTime - MonoSingleton<TimeSystem>.Instance.GetServerTime()); } }
    public float RemainPrepareTime { get { return (float)(PreparationFinishTime - MonoSingleton<TimeSystem>.Instance.GetServerTime()); } }

    public float FlyingSquadSpeed { get { return m_Speed; } }
    public float FlyingSquadHorizonSpeed { get { return m_HorizonSpeed; } }
    public bool FiringMG { get { return m_attacking; } }
    public int RemainPlanes { get { return m_remainPlanes; } }
    public int RemainWeapons { get { return m_remainWeapons; } }

    /// <summary>
    /// Example: a raw maximum speed of 20 reports as 22.4. ClimbRate likewise reports 1.5 times the
    /// raw value.
    /// </summary>
    public float MaxSpeed { get { return m_MaxSpeed * 1.12f; } }
    public float MaxAngular { get { return m_MaxAngular * 1.12f; } }
    public float Acceleration { get { return m_Acc; } }
    public float AngularResist { get { return m_AngularResist; } }
    public float AngularAcc { get { return m_AngularAcc; } }
    public float ClimbRate { get { return m_ClimbRate * 1.5f; } }
    public float TrueAngular { get { return m_TrueAngular; } }
    public Vector3 TargetPosition { get { return m_TargetPos; } }



    public float AerialConceal { get { return m_AerialConceal; } }
    public float AbsoluteAerialSight { get { return m_AbsoluteAerialSight; } }
    public float AerialSightRange { get { return m_AerialSightRange; } }
    public float AbsoluteSight { get { return m_AbsoluteSight; } }
    public float SightRange { get { return m_SightRange; } }

    public bool IsFlying { get { return m_isFlying; } }
    public int WeaponTypeUsing { get { return m_currentWeaponType; } }
    


    /// <summary>
    /// Every squad shares one NFL_PlaneFormation. The tagged scene object is looked up first, and
    /// the prefab is instantiated only when none exists. After registration, the update manager
    /// calls BehaviourUpdate, so the class defines no Unity Update.
    /// </summary>
    void Awake()
    {
        RunwayLastPlane = new List<List<int>>();
        SquadUsedRunway = new List<int>();
        m_CurrentMoveType = MoveType.FinishLanding;
        if (FlyingFormation == null)
        {
            if (GameObject.FindWithTag("PlaneFormation") == null)
            {
                FlyingFormation = Instantiate(Wars_Values.LoadObject(LoadAssetType.Ships, "planeformation") as GameObject).GetComponent<NFL_PlaneFormation>();
            }
            else
            {
                FlyingFormation = GameObject.FindWithTag("PlaneFormation").GetComponent<NFL_PlaneFormation>();
            }
        }

        NFL_BehaviourUpdateManager.RegisterSquadronUpdate(this);
    }

    /// <summary>
    /// Drops all subscribers, so a destroyed squad invokes no more callbacks.
    /// </summary>
    void OnDestroy()
    {
        m_FinishDelegate = null;
        m_RemainChange = null;
    }

    /// <summary>
    /// Must run before PerformanceInitialization, which logs an error when no searcher exists, and
    /// before anything that reads shipValue or The_Hanger. The searcher first receives the current
    /// m_AlertRange; PerformanceInitialization later replaces it with the range derived from the
    /// plane data.
    /// </summary>
    public void ApplyBasicData(Wars_ShipLocalValue shiplocal , List<NFL_PlaneSquad> p_list)
    {
        shipValue = shiplocal;
        The_Hanger = shiplocal.HangerAnimationManager;
        if (PlaneSearcher == null)
        {
            PlaneSearcher = gameObject.GetComponent<NFL_PlaneSearch>();
            if (PlaneSearcher == null)
            {
                PlaneSearcher = gameObject.AddComponent<NFL_PlaneSearch>();
            }
        }
        PlaneSearcher.SetPlaneSearcherByPlane(p_list, shipValue, this, m_AlertRange);
    }

    /// <summary>
    /// Builds the flight model from plane and weapon data. Speeds and the angular resist are
    /// divided by 11, and climb and dive rates become data / 11 × 3.6. The extra fuel and carried
    /// weapons each subtract their own penalties. Example: MaxSpeed 330 with ReduceSpeed 22 and
    /// extra fuel gives 30 − 2 = 28. It can be called again mid-flight to recompute the values.
    /// </summary>
    public void PerformanceInitialization(NFL_PlaneData p_Data, NFL_PlaneWeapon w_Data , bool extraFuel)
    {
        if (p_Data != null)
        {
            
            m_MaxSpeed = p_Data.MaxSpeed / 11f - (extraFuel ? p_Data.ReduceSpeed / 11f : 0);
            m_Acc = p_Data.Acceleration - (extraFuel ? p_Data.ReduceAcc : 0);
            m_MaxAngular = p_Data.MaxAngular - (extraFuel ? p_Data.ReduceAngularSpeed : 0);
            m_AngularAcc = p_Data.AngularAcceleration - (extraFuel ? p_Data.ReduceAngularAcc : 0);
            m_AngularResist = p_Data.AngularResist / 11f;
            m_TargetHeight = p_Data.FlyingHeight;
            m_ClimbOriginal = p_Data.ClimbRate / 11f * 3.6f;
            m_ClimbRate = m_ClimbOriginal;
            m_DiveRate = p_Data.DiveRate / 11f * 3.6f;
            m_RotSpeed = m_TargetRotSpeed = 0;

            m_attackRange = p_Data.PlaneAttackRange;
            m_attackAngle = p_Data.PlaneAttackAngle;
            m_attackHeight = p_Data.PlaneAttackHeight;
            m_maxHP = p_Data.PlaneMaxHP;

            m_AerialConceal = p_Data.AerialConceal;
            m_AbsoluteAerialSight = p_Data.AbsoluteAerialSight;
            m_AbsoluteSight = p_Data.AbsoluteSight;
            m_AerialSightRange = p_Data.AerialSightRange;
            m_SightRange = p_Data.SightRange;

            m_AlertRange = p_Data.AlertRange * Wars_Values.DistanceRate;
        }
        m_currentWeaponType = 0;
        if (w_Data != null)
        {
            m_weaponRange = w_Data.Range;
            m_safeRange = w_Data.SafeRange;
            m_weaponSpeed = w_Data.Speed;
            m_dropSpeed = w_Data.DropSpeed / 11f;
            m_spreadF = w_Data.SpreadF ;
            m_spreadH = w_Data.SpreadH ;

            // Weapon penalties apply only while weapons remain. SquadAttackWithWeapon and
            // SquadChangeHP call this again once m_remainWeapons reaches 0, which restores unladen
            // performance and resets the weapon type to 0.
            if (m_remainWeapons > 0)
            {
                m_MaxSpeed -= w_Data == null ? 0 : w_Data.WeaponReduceSpeed / 11f;
                m_Acc -= w_Data == null ? 0 : w_Data.WeaponReduceAcc;
                m_MaxAngular -= w_Data == null ? 0 : w_Data.WeaponReduceAngularSpeed;
                m_AngularAcc -= w_Data == null ? 0 : w_Data.WeaponReduceAngularAcc;
                m_currentWeaponType = w_Data.WeaponType;
            }
            // Dive geometry is recomputed only when w_Data differs from the WeaponData field.
            // SetSquadStatus assigns that field after calling here, so a new weapon always
            // triggers it. The dive angle is −asin(diveRate / maxSpeed): 10 and 20 give −30°.
            // m_bombingTime solves the fall from DropHeight with initial downward speed
            // m_DiveRate: with 10, gravity −9.81 and height 50 it is (10 − √1081) / −9.81 ≈ 2.33
            // s.
            if (w_Data != WeaponData)
            {
                m_diveChangingDis = 0;
                m_diveAnX = Mathf.Asin(Mathf.Clamp(m_DiveRate / m_MaxSpeed, -1, 1)) * Mathf.Rad2Deg * -1;
                float realDiveAn = Mathf.Abs(m_diveAnX);
                // The pitch-over runs at 50°/s, the same rate PlaneMovement uses for pitch, so
                // reaching 30° takes 0.6 s. The height lost in that time is taken as 0.6 × dive
                // rate, which is 6 for a rate of 10.
                m_diveChangingHeight = Mathf.Abs(realDiveAn / 50) * m_DiveRate;
                // Simulates the pitch-over in steps of the current frame time, summing the
                // horizontal distance flown at each intermediate angle. At 30° and 0.02 s per step
                // it runs 30 iterations.
                while (realDiveAn > 0)
                {
                    m_diveChangingDis += m_MaxSpeed * Mathf.Cos(realDiveAn * Mathf.Deg2Rad) * Time.deltaTime;
                    realDiveAn -= 50 * Time.deltaTime;
                }
                // y = vc + 1/ 2 ( -9.8 ) c^2 , ((Vc - Sqrt( Vc^2 + 2 ((-9.8)/2) dropHeight ))/(-9.8))^2 = t , (vc - Sqrt(vc^2 + (-9.8)dropHeight))/(-9.8) = t
                m_bombingTime = (m_DiveRate - Mathf.Sqrt(m_DiveRate * m_DiveRate - 2 * Physics.gravity.y * w_Data.DropHeight)) / Physics.gravity.y;
            }
        }        
        
        m_TargetSpeed = m_MaxSpeed;

        if (PlaneSearcher != null)
        {
            PlaneSearcher.SetAttackRange(m_AlertRange);
        }
        else
        {
            Debug.LogError("警告 : " + gameObject.name + " 的PlaneSearch沒有被生成 , 飛機組卻被使用。");
        }

        // Floors keep every squad able to move. m_MaxSpeed is also a divisor in PlaneMovement's
        // climb scaling and in the turning radius formulas.
        m_MaxSpeed = Mathf.Max(m_MaxSpeed, 3);
        m_Acc = Mathf.Max(m_Acc, 0.1f);
    }
    /// <summary>
    /// Validates a launch request and reserves hangar space. It returns 0 when the request has been
    /// sent; 1 when the squad is not landed; 2 for an empty plane slot; 3 for a zero count or too
    /// few planes in stock; 4 when the count exceeds the squad size limit; 5 for a missing weapon;
    /// 6 for too few weapons; 7 when the hangars cannot hold the planes. A return of 0 reserves
    /// nothing locally, because the server's answer arrives later.
    /// </summary>
    public int CheckDeckAvailable(int planeSlot , int plane_count , int weaponUse , int weapon_count,bool extraFuel)
    {
        if (m_CurrentMoveType != MoveType.FinishLanding)
        {
            return 1;
        }
        if (shipValue.CarriedPlaneData[planeSlot] == null)
        {
            return 2;
        }
        if (plane_count <= 0 || shipValue.RemainPlaneCount[planeSlot] < plane_count)
        {
            return 3;
        }

        NFL_PlaneData p_Data = shipValue.CarriedPlaneData[planeSlot];
        NFL_PlaneWeapon w_Data = null;

        
        if (plane_count > p_Data.MaxPlaneCountOfSquad)
        {
            return 4;
        }

        if (weaponUse != -1)
        {
            w_Data = shipValue.CarriedPlaneWeaponData[weaponUse];
            if (w_Data == null)
            {
                return 5;
            }

            if (shipValue.RemainPlaneWeapon[weaponUse] < weapon_count)
            {
                return 6;
            }
        }
        //Check Runway & Hanger Available
        int remain_plane_count = plane_count;
        
        
        // The search goes through hangar depth levels. For each level it visits every runway once,
        // and a runway is counted in cyc the first time its hangar list runs out. The scan ends
        // when every runway is exhausted or all planes are placed.
        bool[] filledRunway = new bool[shipValue.shipData.planeData[0].Runway.Length];

        int cyc = 0;
        int usingHanger = 0;
        int CorrespondingHanger = 0;
        
        
        List<MsgClass.PlanePreparationInfo> addOn = new List<MsgClass.PlanePreparationInfo>();
        while (cyc < shipValue.shipData.planeData[0].Runway.Length && remain_plane_count > 0)
        {
            for (int k = 0; k < shipValue.shipData.planeData[0].Runway.Length; k++)
            {

                if (usingHanger >= shipValue.shipData.planeData[0].Runway[k].CorrespondingHangerID.Length)
                {
                    if (!filledRunway[k])
                    {
                        filledRunway[k] = true;
                        cyc++;
                    }
                    continue;
                }
                // Hangar positions on this runway before RunwayUsedHangerCount[k] are taken, so
                // only deeper positions are offered.
                if (usingHanger < shipValue.RunwayUsedHangerCount[k])
                {
                    continue;
                }
                if (shipValue.RunwayUsedSquad[k][usingHanger] != -1)
                {
                    continue;
                }
                //Check HangerList
                CorrespondingHanger = shipValue.shipData.planeData[0].Runway[k].CorrespondingHangerID[usingHanger];
                // The wing width must fit, and the float-plane flag must equal the hangar's
                // FloatPlaneOnly exactly. As a result, float planes go only into float hangars,
                // and other planes go only into the rest.
                if (p_Data.WingWidth <= shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].MaxWidth && p_Data.FloatPlane == shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].FloatPlaneOnly)
                {
                    MsgClass.PlanePreparationInfo ppi = GetPlanePreparationInfoFromPool();
                    //Do PreparationPacket
                    ppi.runwayID = k;
                    ppi.hangerIndex = usingHanger;
                    // Example with 7 planes: a hangar with 4 stopping positions takes 4 and leaves
                    // 3, and the next hangar of 4 takes the remaining 3 and leaves 0.
                    ppi.planeCount = Mathf.Min(remain_plane_count, shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].MaxPlaneStoppingPos);
                    addOn.Add(ppi);
                    remain_plane_count = Mathf.Clamp(remain_plane_count - shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].MaxPlaneStoppingPos, 0, plane_count);
                }
                // Leaves the runway scan. usingHanger is still incremented, and the while
                // condition then ends the search.
                if (remain_plane_count <= 0)
                {
                    break;
                }

            }
            usingHanger++;
        }
        

        // On failure the packets built so far go back to the pool.
        if (remain_plane_count > 0)
        {
            ReturnPlanePreparationInfoToPool(addOn);
            return 7;
        }
        
        //send
        MsgClass.Req_PlanePrepare rtp = new MsgClass.Req_PlanePrepare();
        rtp.seatID = shipValue.seatID;
        rtp.setID = sqID;
        rtp.shipPlaneIndex = planeSlot;
        rtp.isPlugFuel = extraFuel ? 1 : 0;
        if (rtp.shipPlaneWeaponIndex != -1)
        {
            rtp.shipPlaneWeaponIndex = weaponUse;
        }
        if (w_Data != null)
        {
            rtp.shipPlaneWeaponIndex = weaponUse;
        }
        else
        {
            rtp.shipPlaneWeaponIndex = -1;
        }

        // The packets move into the request and are not returned to the pool here.
        for (int i = 0; i < addOn.Count; i++)
        {
            rtp.planePreparationInfos.Add(addOn[i]);
        }
        
        
        // The outcome arrives later, through a new SquadInfo applied by SetSquadStatus or through
        // RequestDeckPrepareFailed.
        NFLSceneManager.RequestFlyingSquadSetReady(rtp);
        
        return 0;
        
    }

    /// <summary>
    /// Runs the same hangar scan as CheckDeckAvailable without building packets or sending
    /// anything, and returns the capacity capped at the squad size limit. Example: two free hangars
    /// of 4 with a limit of 6 give 4, then 8 clamped to 6, and the loop stops. An invalid or empty
    /// slot returns 0.
    /// </summary>
    public int CheckDeckAvailableCount(int planeSlot)
    {
        if (planeSlot < 0 || planeSlot >= shipValue.CarriedPlaneData.Length)
        {
            return 0;
        }
        if (shipValue.CarriedPlaneData[planeSlot] == null)
        {
            return 0;
        }

        NFL_PlaneData p_Data = shipValue.CarriedPlaneData[planeSlot];

        //Check Runway & Hanger Available
        int availablePlaneCount = 0;


        bool[] filledRunway = new bool[shipValue.shipData.planeData[0].Runway.Length];

        int cyc = 0;
        int usingHanger = 0;
        int CorrespondingHanger = 0;

        while (cyc < shipValue.shipData.planeData[0].Runway.Length && availablePlaneCount < p_Data.MaxPlaneCountOfSquad)
        {
            for (int k = 0; k < shipValue.shipData.planeData[0].Runway.Length; k++)
            {

                if (usingHanger >= shipValue.shipData.planeData[0].Runway[k].CorrespondingHangerID.Length)
                {
                    if (!filledRunway[k])
                    {
                        filledRunway[k] = true;
                        cyc++;
                    }
                    continue;
                }
                //Check HangerList
                CorrespondingHanger = shipValue.shipData.planeData[0].Runway[k].CorrespondingHangerID[usingHanger];
                if (usingHanger < shipValue.RunwayUsedHangerCount[k])
                {
                    continue;
                }
                if (shipValue.RunwayUsedSquad[k][usingHanger] != -1)
                {
                    continue;
                }
                if (p_Data.WingWidth <= shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].MaxWidth && p_Data.FloatPlane == shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].FloatPlaneOnly)
                {
                    availablePlaneCount += shipValue.shipData.planeData[0].Hangers[CorrespondingHanger].MaxPlaneStoppingPos;
                    availablePlaneCount = Mathf.Clamp(availablePlaneCount, 0, p_Data.MaxPlaneCountOfSquad);
                }

            }
            usingHanger++;
        }

        return availablePlaneCount;
    }

    /// <summary>
    /// Rebuilds the squad from SquadInfo: stats, timers, hangar plane animations, formation
    /// numbering, runway reservations and the move state. countPlane decides whether status 1 takes
    /// planes and weapons out of the ship's stock. It finishes by recomputing the plane count from
    /// HP and notifying listeners.
    /// </summary>
    public void SetSquadStatus(bool countPlane)
    {
        // Every slot this squad held is released first, so the reservations below are rebuilt only
        // from the fresh preparation data.
        for (int i = 0; i < shipValue.RunwayUsedSquad.Length; i++)
        {
            for (int k = 0; k < shipValue.RunwayUsedSquad[i].Count; k++)
            {
                if (shipValue.RunwayUsedSquad[i][k] == sqID)
                {
                    shipValue.RunwayUsedSquad[i][k] = -1;
                }
            }
        }
        bool tempPlugFuel = SquadInfo.isPlugFuel;
        // The weapon count is set before PerformanceInitialization because weapon penalties apply
        // only while m_remainWeapons is above 0.
        if (SquadInfo.shipPlaneWeaponIndex >= 0)
        {
            m_remainWeapons = SquadInfo.shipPlaneWeaponCount;
        }
        else
        {
            m_remainWeapons = 0;
        }
        PerformanceInitialization(SquadInfo.shipPlaneIndex < 0 ? null : shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex], SquadInfo.shipPlaneWeaponIndex < 0 ? null : shipValue.CarriedPlaneWeaponData[SquadInfo.shipPlaneWeaponIndex], tempPlugFuel);

        
        FlightEndTime = SquadInfo.endFlyTime;
        PreparationFinishTime = SquadInfo.endPreparetionTime;

        int weaponID = SquadInfo.shipPlaneWeaponIndex < 0 ? -1 : shipValue.CarriedPlaneWeaponData[SquadInfo.shipPlaneWeaponIndex].PlaneWeaponID;

        int planeOrder = 0;

        int pastPlaneCount = 0;
        int allPlaneOrder = 0;

        int takeOffUsedHanger = 0;
        List<float> tempRunwayTakeoffTime = new List<float>();
        List<float> tempRunwayAdTime = new List<float>();
        // The array is reused when the plane count is unchanged, keeping its slots until the loops
        // below overwrite them.
        if (m_allplanes == null || m_allplanes.Length != SquadInfo.shipPlaneCount)
        {
            m_allplanes = new NFL_HangerAnimation.HangerPlaneAnimate[SquadInfo.shipPlaneCount];            
        }
        SquadUsedRunway.Clear();
        RunwayLastPlane.Clear();
        for (int i = 0; i < shipValue.RunwayTakeoffTime.Length; i++)
        {
            RunwayLastPlane.Add(new List<int>());
        }
        if (SquadTakeoffQueue == null)
        {
            SquadTakeoffQueue = new List<UsedRunwaySquadData>();
        }

        // Weapons per plane for the carried weapon. The large default applies when no weapons are
        // carried, so no plane counts as armed. A plane is armed when the total weapons are at
        // least (order + 1) × per plane: with 5 weapons at 2 per plane, planes 0 and 1 are armed,
        // and plane 2 would need 6.
        int maxWeaponPerCount = 1000000;
        if (SquadInfo.shipPlaneWeaponCount > 0)
        {
            for (int i = 0; i < shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex].WeaponPerCount.Length; i++)
            {
                if (shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex].WeaponUsed[i] == shipValue.CarriedPlaneWeaponData[SquadInfo.shipPlaneWeaponIndex].PlaneWeaponID)
                {
                    maxWeaponPerCount = shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex].WeaponPerCount[i];
                    break;
                }
            }
        }
        switch (SquadInfo.status)
        {
            case 0:
                break;
            case 1:
                {
                    ChangeMoveType(MoveType.WaitForTakeOff);
                    if (countPlane)
                    {
                        // Stock leaves the ship once, when preparation is confirmed.
                        // SquadFinishLand adds the surviving planes back.
                        shipValue.RemainPlaneCount[SquadInfo.shipPlaneIndex] -= SquadInfo.shipPlaneCount;

                        

                        if (weaponID != -1)
                        {
                            shipValue.RemainPlaneWeapon[SquadInfo.shipPlaneWeaponIndex] -= SquadInfo.shipPlaneWeaponCount;
                        }
                    }                    
                    break;
                }

            case 2:
                {
                    break;
                }

            case 3:
                {
                    shipValue.SetRunwayLanding(SquadInfo.landingRunwayID);
                    break;
                }

            case 4:
                {
                    m_isFlying = false;
                    Debug.LogWarning(SquadInfo.deathReason == 1 ? "沒油了" : "被擊落了");
                    ChangeMoveType(SquadInfo.deathReason == 1 ? MoveType.OutOfFuel : MoveType.Elimated);
                    break;
                }
        }

        // Walks the union of the existing queue and the new preparation list. Surplus old entries
        // release their planes to the hangar and return to the pool, and kk is decremented because
        // RemoveAt shifts the queue down.
        for (int kk = 0; kk < SquadTakeoffQueue.Count || kk < SquadInfo.planePreparationInfos.Length; kk++)
        {
            if (kk >= SquadInfo.planePreparationInfos.Length)
            {                
                for (int p = 0; p < SquadTakeoffQueue[kk].thePlanes.Count; p++)
                {
                    The_Hanger.RemovePlaneFromAnimation(SquadTakeoffQueue[kk].thePlanes[p], PlaneData);
                    SquadTakeoffQueue[kk].thePlanes[p] = null;
                }
                SquadTakeoffQueue[kk].thePlanes.Clear();
                ReturnRunwaySquadDataToPool(SquadTakeoffQueue[kk]);
                SquadTakeoffQueue.RemoveAt(kk);
                kk--;

                continue;
            }

            if (!SquadUsedRunway.Contains(SquadInfo.planePreparationInfos[kk].runwayID))
            {
                SquadUsedRunway.Add(SquadInfo.planePreparationInfos[kk].runwayID);
            }

            takeOffUsedHanger = shipValue.shipData.planeData[0].Runway[SquadInfo.planePreparationInfos[kk].runwayID].CorrespondingHangerID[SquadInfo.planePreparationInfos[kk].hangerIndex];

            if (SquadInfo.status == 1)
            {
                // Records how many planes wait in each hangar. ResetUsedRunway zeroes these counts
                // when the runway is released.
                shipValue.HangerDistribution[takeOffUsedHanger] = SquadInfo.planePreparationInfos[kk].planeCount;
            }

            // Grows the per-runway accumulators so the runway id can be used as an index.
            if (tempRunwayTakeoffTime.Count <= SquadInfo.planePreparationInfos[kk].runwayID)
            {
                for (int i = tempRunwayTakeoffTime.Count; i < SquadInfo.planePreparationInfos[kk].runwayID + 1; i++)
                {
                    tempRunwayTakeoffTime.Add(0);
                    tempRunwayAdTime.Add(0);
                }
            }

            if (kk < SquadTakeoffQueue.Count && kk < SquadInfo.planePreparationInfos.Length)
            {
                // Reconciles one entry's planes with the new count. Surplus planes go back to the
                // hangar, missing ones are fetched, and existing ones are replaced when the plane
                // type has changed. PlaneData still holds the previous type here, because it is
                // assigned only after this loop.
                for (int j = 0; j < SquadTakeoffQueue[kk].thePlanes.Count || j < SquadInfo.planePreparationInfos[kk].planeCount; j++)
                {
                    if (j >= SquadInfo.planePreparationInfos[kk].planeCount)
                    {
                        The_Hanger.RemovePlaneFromAnimation(SquadTakeoffQueue[kk].thePlanes[j], PlaneData);
                        SquadTakeoffQueue[kk].thePlanes[j] = null;
                        SquadTakeoffQueue[kk].thePlanes.RemoveAt(j);
                        j--;
                    }
                    else
                    {
                        if (j >= SquadTakeoffQueue[kk].thePlanes.Count)
                        {
                            SquadTakeoffQueue[kk].thePlanes.Add(The_Hanger.GetHangerPlane(this, shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex], SquadInfo.shipPlaneCount, planeOrder));
                        }
                        else if (SquadTakeoffQueue[kk].thePlanes[j] == null)
                        {
                            SquadTakeoffQueue[kk].thePlanes[j] = The_Hanger.GetHangerPlane(this, shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex], SquadInfo.shipPlaneCount, planeOrder);
                        }
                        else if (PlaneData.PlaneID != shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex].PlaneID)
                        {
                            The_Hanger.RemovePlaneFromAnimation(SquadTakeoffQueue[kk].thePlanes[j], PlaneData);
                            SquadTakeoffQueue[kk].thePlanes[j] = null;
                            SquadTakeoffQueue[kk].thePlanes[j] = The_Hanger.GetHangerPlane(this, shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex], SquadInfo.shipPlaneCount, planeOrder);
                        }
                        // Planes of earlier entries take the lower member numbers. The hangar's
                        // own ordering places planes within an entry. Member 0 becomes the lead.
                        allPlaneOrder = pastPlaneCount + The_Hanger.GetPlaneRealOrder(takeOffUsedHanger, SquadInfo.planePreparationInfos[kk].planeCount, j);
                        m_allplanes[allPlaneOrder] = SquadTakeoffQueue[kk].thePlanes[j];
                        
                        m_allplanes[allPlaneOrder].Plane.MainPlane = allPlaneOrder == 0 ? true : false;
                        m_allplanes[allPlaneOrder].Plane.Formation = SquadInfo.shipPlaneCount;
                        m_allplanes[allPlaneOrder].Plane.MemberNum = allPlaneOrder;
                        if (SquadInfo.status != 4)
                        {
                            // Destroyed squads keep their planes without initialising fuel and
                            // weapons.
                            m_allplanes[allPlaneOrder].Plane.Initialization(tempPlugFuel, weaponID, SquadInfo.shipPlaneWeaponCount >= (planeOrder + 1) * maxWeaponPerCount);
                        }
                        m_allplanes[allPlaneOrder].UsedHangerID = takeOffUsedHanger;
                        m_allplanes[allPlaneOrder].UsedRunwayID = SquadInfo.planePreparationInfos[kk].runwayID;
                        m_allplanes[allPlaneOrder].WaitingPosID = j;
                        m_allplanes[allPlaneOrder].Count = SquadInfo.planePreparationInfos[kk].planeCount;
                        m_allplanes[allPlaneOrder].Order = j; ;
                        // The delay accumulated on this runway by earlier entries, so a later
                        // hangar's planes start after them.
                        m_allplanes[allPlaneOrder].AdditionalTakeoffTime = tempRunwayAdTime[SquadInfo.planePreparationInfos[kk].runwayID];

                        RunwayLastPlane[SquadInfo.planePreparationInfos[kk].runwayID].Add(m_allplanes[allPlaneOrder].Plane.MemberNum);
                        if (SquadInfo.status == 1)
                        {                            
                            The_Hanger.SetPlaneToAnimation(SquadTakeoffQueue[kk].thePlanes[j], takeOffUsedHanger, j, SquadInfo.shipPlaneCount, planeOrder);
                        }
                        
                        
                        
                        planeOrder++;
                    }                    
                }
                // Sorting keeps the highest member number last, which is the value
                // CheckLastUseRunwayID compares against.
                RunwayLastPlane[SquadInfo.planePreparationInfos[kk].runwayID].Sort(delegate (int x, int y)
                {
                    return x.CompareTo(y);
                });
                pastPlaneCount += SquadInfo.planePreparationInfos[kk].planeCount;
            }
            else if (kk >= SquadTakeoffQueue.Count && kk < SquadInfo.planePreparationInfos.Length)
            {
                SquadTakeoffQueue.Add(GetRunwaySquadDataFromPool(SquadInfo.planePreparationInfos[kk].runwayID, takeOffUsedHanger));
                for (int j = 0; j < SquadInfo.planePreparationInfos[kk].planeCount; j++)
                {
                    SquadTakeoffQueue[kk].thePlanes.Add(The_Hanger.GetHangerPlane(this, shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex], SquadInfo.shipPlaneCount, planeOrder));
                    allPlaneOrder = pastPlaneCount + The_Hanger.GetPlaneRealOrder(takeOffUsedHanger, SquadInfo.planePreparationInfos[kk].planeCount, j);
                    // When the computed member number falls outside the array, the catch logs the
                    // array size, the queue size and both indices.
                    try
                    {
                        m_allplanes[allPlaneOrder] = SquadTakeoffQueue[kk].thePlanes[j];
                    }catch
                    {
                        Debug.LogWarning("pl: " + m_allplanes.Length + " , " + allPlaneOrder + " , SquadTakeoffQueue : " + SquadTakeoffQueue.Count + " , " + kk + " , SquadTakeoffQueue[m][p] : " + SquadTakeoffQueue[kk].thePlanes.Count + " , " + j);
                    }
                    m_allplanes[allPlaneOrder].Plane.MainPlane = allPlaneOrder == 0 ? true : false;
                    m_allplanes[allPlaneOrder].Plane.Formation = SquadInfo.shipPlaneCount;
                    m_allplanes[allPlaneOrder].Plane.MemberNum = allPlaneOrder;
                    if (SquadInfo.status != 4)
                    {
                        m_allplanes[allPlaneOrder].Plane.Initialization(tempPlugFuel, weaponID, SquadInfo.shipPlaneWeaponCount >= (planeOrder + 1) * maxWeaponPerCount);
                    }
                    m_allplanes[allPlaneOrder].UsedHangerID = takeOffUsedHanger;
                    m_allplanes[allPlaneOrder].UsedRunwayID = SquadInfo.planePreparationInfos[kk].runwayID;
                    m_allplanes[allPlaneOrder].WaitingPosID = j;
                    m_allplanes[allPlaneOrder].Count = SquadInfo.planePreparationInfos[kk].planeCount;
                    m_allplanes[allPlaneOrder].Order = j; ;
                    m_allplanes[allPlaneOrder].AdditionalTakeoffTime = tempRunwayAdTime[SquadInfo.planePreparationInfos[kk].runwayID];
                    RunwayLastPlane[SquadInfo.planePreparationInfos[kk].runwayID].Add(m_allplanes[allPlaneOrder].Plane.MemberNum);
                    if (SquadInfo.status == 1)
                    {                        
                        The_Hanger.SetPlaneToAnimation(SquadTakeoffQueue[kk].thePlanes[j], takeOffUsedHanger, j, SquadInfo.shipPlaneCount, planeOrder);
                    }
                    planeOrder++;
                }
                RunwayLastPlane[SquadInfo.planePreparationInfos[kk].runwayID].Sort(delegate (int x, int y)
                {
                    return x.CompareTo(y);
                });
                pastPlaneCount += SquadInfo.planePreparationInfos[kk].planeCount;
            }
            // Runway takeoff time grows by the hangar's TakeoffTime × plane count. The delay
            // offset starts at −delay for a runway's first entry and then grows by delay × count:
            // a delay of 2 with 3 planes gives −2 + 6 = 4 as the offset for the next entry on that
            // runway.
            tempRunwayTakeoffTime[SquadInfo.planePreparationInfos[kk].runwayID] += shipValue.shipData.planeData[0].Hangers[takeOffUsedHanger].TakeoffTime * SquadInfo.planePreparationInfos[kk].planeCount;
            if (tempRunwayAdTime[SquadInfo.planePreparationInfos[kk].runwayID] <= 0.01f)
            {
                tempRunwayAdTime[SquadInfo.planePreparationInfos[kk].runwayID] = The_Hanger.GetHangerAnimationTakeoffDelay(takeOffUsedHanger) * -1;
            }
            tempRunwayAdTime[SquadInfo.planePreparationInfos[kk].runwayID] += The_Hanger.GetHangerAnimationTakeoffDelay(takeOffUsedHanger) * SquadInfo.planePreparationInfos[kk].planeCount;

            // Status 1 reserves the runway slot for this squad. For status 2 the runway's takeoff
            // time is restored only while the time left to FlightEndTime still exceeds the plane's
            // full FlightTime.
            if (SquadInfo.status == 1)
            {                
                shipValue.RunwayUsedSquad[SquadTakeoffQueue[kk].RunwayUsed][SquadTakeoffQueue[kk].HangerUsed] = sqID;
            }
            else if (SquadInfo.status == 2 && FlightEndTime - (float)MonoSingleton<TimeSystem>.Instance.GetServerTime() > shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex].FlightTime)
            {
                shipValue.RunwayTakeoffTime[SquadInfo.planePreparationInfos[kk].runwayID] = tempRunwayTakeoffTime[SquadInfo.planePreparationInfos[kk].runwayID];
            }
        }

        if (SquadInfo.shipPlaneIndex >= 0)
        {
            PlaneData = shipValue.CarriedPlaneData[SquadInfo.shipPlaneIndex];
        }
        if (SquadInfo.shipPlaneWeaponIndex >= 0)
        {
            WeaponData = shipValue.CarriedPlaneWeaponData[SquadInfo.shipPlaneWeaponIndex];
        }

        // For squads in flight or landing, each plane is sorted by whether it is still in the
        // hangar's takeoff list. Planes still in the list either play the takeoff or, on a
        // non-owner with sync data, are snapped into the air as a SyncObject. Planes no longer in
        // the list are snapped, kept flying, launched immediately or sent to landing.
        if (SquadInfo.status == 2 || SquadInfo.status == 3)
        {
            if (m_allplanes != null)
            {                
                for (int m = 0; m < m_allplanes.Length; m++)
                {
                    if (The_Hanger.IsPlaneInTheTakeoffList(m_allplanes[m]))
                    {
                        if (!shipValue.isOwner)
                        {
                            if (m_hasSync)
                            {
                                The_Hanger.RemovePlaneFromTakeoffList(m_allplanes[m]);
                                ForcePlaneToSync(m == 0, m_allplanes[m].Plane, m);
                                ChangeMoveType(MoveType.SyncObject);
                            }
                            else
                            {
                                if (m == 0)
                                {
                                    ChangeMoveType(MoveType.MainPlaneTakeoff);
                                }
                                shipValue.RunwayUsedSquad[m_allplanes[m].UsedRunwayID][m_allplanes[m].UsedHangerID] = sqID;
                            }
                        }
                        else
                        {
                            if (m == 0)
                            {
                                ChangeMoveType(MoveType.MainPlaneTakeoff);
                            }
                            shipValue.RunwayUsedSquad[m_allplanes[m].UsedRunwayID][m_allplanes[m].UsedHangerID] = sqID;                            
                        }
                    }
                    else
                    {
                        if (m_hasSync)
                        {
                            ForcePlaneToSync(m == 0, m_allplanes[m].Plane, m);
                            if (!shipValue.isOwner)
                            {
                                ChangeMoveType(MoveType.SyncObject);
                            }
                            else if (m == 0 && m_CurrentMoveType == MoveType.FinishLanding)
                            {
                                if(SquadInfo.status == 3)
                                {
                                    Target = shipValue.transform;
                                    ChangeMoveType(MoveType.Landing);
                                }
                                else
                                {
                                    m_TargetHeight = PlaneData.FlyingHeight;
                                    m_TargetPos = transform.position;
                                    ChangeMoveType(MoveType.Circling);
                                }
                                
                            }
                            m_isFlying = true;
                        }else if (m_isFlying)
                        {
                            if (SquadInfo.status == 3)
                            {
                                Target = shipValue.transform;
                                ChangeMoveType(MoveType.Landing);
                            }
                        }
                        else
                        {
                            // A fresh status 2 plane launches at once from its waiting position
                            // with its runway's delay, and the lead puts the squad into
                            // MainPlaneTakeoff.
                            if (SquadInfo.status == 2)
                            {
                                The_Hanger.PlaneTakeoffNow(m_allplanes[m], m_allplanes[m].UsedHangerID, m_allplanes[m].WaitingPosID, m_allplanes[m].Count, m_allplanes[m].Order, m_allplanes[m].AdditionalTakeoffTime);
                                shipValue.RunwayUsedSquad[m_allplanes[m].UsedRunwayID][m_allplanes[m].UsedHangerID] = sqID;
                                if (m == 0)
                                {
                                    Target = shipValue.transform;
                                    ChangeMoveType(MoveType.MainPlaneTakeoff);
                                }
                            }
                            else if (SquadInfo.status == 3)
                            {
                                ForcePlaneToSync(m == 0, m_allplanes[m].Plane, m);
                                if (!shipValue.isOwner)
                                {
                                    ChangeMoveType(MoveType.SyncObject);
                                }
                                else if (m == 0)
                                {
                                    Target = shipValue.transform;
                                    ChangeMoveType(MoveType.Landing);
                                }
                                
                            }
                        }
                    }
                }
            }

            // Cleared only after the loop above, so the sync flag still shaped this call's
            // decisions.
            if (m_hasSync && shipValue.isOwner)//船主控制join , 不繼續控制飛機
            {
                m_hasSync = false;
            }

            if (m_CurrentMoveType == MoveType.MainPlaneTakeoff && !m_isFlying)//過渡一個animation
            {
                m_isFlying = true;
            }
        }

        if (PlaneData != null)
        {
            // Remaining planes are HP divided by per-plane HP, rounded up: HP 250 with 100 per
            // plane gives 2 + 1 = 3. m_maxHP must be nonzero, which PerformanceInitialization
            // provides from PlaneMaxHP.
            m_remainPlanes = SquadInfo.HP / m_maxHP + (SquadInfo.HP % m_maxHP > 0 ? 1 : 0);
            SquadInfo.shipPlaneCount = m_remainPlanes;
            m_lastPlaneCount = m_remainPlanes;
        }

        if (m_RemainChange != null)
        {
            m_RemainChange(sqID, SquadInfo.shipPlaneCount, SquadInfo.shipPlaneWeaponCount);
        }

        // Lets the ship recompute runway state after all the reservations above.
        shipValue.CheckRunwayStatus();
        
        

    }


    /// <summary>
    /// Places a plane at the synced pose. The lead moves the whole squad transform and adopts the
    /// synced speed, heading and height targets, then updates the formation anchor without moving
    /// the wingmen. A wingman is put straight onto its slot in the formation layout chosen by the
    /// squad size. Both kinds are then put into flight at the squad's current speed.
    /// </summary>
    void ForcePlaneToSync(bool mainPlane, NFL_PlaneAnimation plane, int i)
    {
        if (mainPlane)
        {
            transform.position = m_syncPos;
            transform.eulerAngles = new Vector3(0, m_syncRot, 0);
            m_Speed = m_syncTargetSpeed;
            m_TargetSpeed = m_syncTargetSpeed;
            m_TargetAngle = m_syncTargetAngle;
            m_TargetHeight = m_syncTargetHeight;
            SetPlaneSquadFormationPosition(false);
        }
        else
        {
            plane.transform.position = FlyingFormation.Formations[m_allplanes.Length].Trans[i].position;
            plane.transform.eulerAngles = FlyingFormation.Formations[m_allplanes.Length].Trans[i].eulerAngles;
            plane.m_TargetPos = FlyingFormation.Formations[m_allplanes.Length].Trans[i].position;
        }
        plane.PlaneTakeoff(m_Speed, false);
    }

    /// <summary>
    /// True only in WaitForTakeOff once preparation time has passed and, for each runway the squad
    /// uses, no takeoff time is pending and the ship names this squad as the next to launch. With
    /// no runways recorded, only the first two checks apply.
    /// </summary>
    public bool WaitingForTakeoff()
    {
        if (m_CurrentMoveType != MoveType.WaitForTakeOff)
        {
            return false;
        }

        if (PreparationFinishTime - MonoSingleton<TimeSystem>.Instance.GetServerTime() > 0)
        {
            return false;
        }

        for (int i = 0; i < SquadUsedRunway.Count; i++)
        {
            if (shipValue.RunwayTakeoffTime[SquadUsedRunway[i]] > 0)
            {
                return false;
            }
            if (shipValue.GetNextTakeoffSquadID(SquadUsedRunway[i]) != sqID)
            {
                return false;
            }
        }

        return true;
    }

    public bool CheckReadyToTakeoff()
    {
        return m_CurrentMoveType == MoveType.ReadyToTakeoff;
    }
    
    /// <summary>
    /// Only sends the request. The state changes when the server's answer arrives.
    /// </summary>
    public void FlightDeckSquadTakeoff()
    {
        NFLSceneManager.RequestTakeoff(shipValue.seatID, sqID);
    }

    /// <summary>
    /// ChangeLastStage runs before anything else, so subscribers learn of the previous call's state
    /// change. States on the ground, destroyed or waiting return early. MainPlaneTakeoff and
    /// MainPlaneLanding only follow the lead plane. Every other state updates the formation, then
    /// moves and decides in the air, or, for SyncObject, applies the synced pose.
    /// </summary>
    public void BehaviourUpdate()
    {
        if (m_LastMoveType != m_CurrentMoveType)
        {
            ChangeLastStage();
        }
        if (m_CurrentMoveType == MoveType.FinishLanding)
        {
            return;
        }        

        if (m_CurrentMoveType == MoveType.Elimated)
        {
            return;
        }
        if (m_CurrentMoveType == MoveType.OutOfFuel)
        {
            return;
        }

        timer += Time.deltaTime;



        // Takeoff readiness is polled once a second through the shared timer, not every frame.
        if (m_CurrentMoveType == MoveType.WaitForTakeOff)
        {
            if (timer >= 1)
            {
                if (WaitingForTakeoff())
                {
                    ChangeMoveType(MoveType.ReadyToTakeoff);
                }
                timer = 0;
            }
            return;
        }

        if (m_CurrentMoveType == MoveType.ReadyToTakeoff)
        {
            return;
        }

        if (m_CurrentMoveType == MoveType.MainPlaneTakeoff)//跟著起飛飛機移動
        {
            // Copying the lead's pose keeps the formation anchor and any synced position on the
            // animated plane.
            transform.position = m_allplanes[0].Plane.transform.position;
            transform.eulerAngles = m_allplanes[0].Plane.transform.eulerAngles;
            return;
        }

        if (m_CurrentMoveType == MoveType.Takeoff)
        {
            // MovementLogic's Takeoff case replaces this with the Target position whenever a
            // Target is set.
            m_TargetPos = shipValue.transform.position;
        }

        if (m_CurrentMoveType == MoveType.MainPlaneLanding)//跟著降落中飛機移動
        {
            transform.position = m_allplanes[0].Plane.transform.position;
            transform.eulerAngles = m_allplanes[0].Plane.transform.eulerAngles;
            return;
        }
        
        ToWorldMatrix = transform.localToWorldMatrix;

        if (m_attacking)
        {            
            // Ends the firing effect one second after PlaneSquadFiring last ran.
            m_FiringTimer -= Time.deltaTime;            
            if (m_FiringTimer < 0)
            {
                m_FiringTimer = 0;
                m_attacking = false;
            }
        }
        if(m_lastSyncTimer > 0)
        {
            m_lastSyncTimer -= Time.deltaTime;
        }

        
        // The anchor uses the transform from the end of the previous frame, so wingmen chase the
        // slots where the squad last was.
        SetPlaneSquadFormationPosition(true);
        // A SyncObject squad makes no decisions of its own. It integrates motion only while the
        // 3.5 s sync timer runs, and it snaps to the synced pose once per sync.
        if (m_CurrentMoveType != MoveType.SyncObject)
        {
            PlaneMovement();
            MovementLogic();
            AlertActions();
        }
        else
        {
            if (m_lastSyncTimer > 0)
            {
                PlaneMovement();
            }
            if (!m_SyncedPos)
            {
                m_Pos = m_syncPos;
                m_Angle.y = m_syncRot;
                m_SyncedPos = true;
            }            
        }
        
        // PlaneMovement works on the copies m_Pos and m_Angle, and they reach the transform only
        // here.
        transform.eulerAngles =m_Angle;
        transform.position = m_Pos;
        
        // The timer resets after MovementLogic, so the once-a-second check in ReturningToBase and
        // Landing sees it reach 1 before it goes back to 0.
        if(timer >= 1)
        {
            timer = 0;
        }

        if (m_CurrentMoveType == MoveType.RequestLanded)
        {
            // This request repeats on every call for as long as the squad stays in RequestLanded.
            NFLSceneManager.RequestLandingFinished(shipValue.seatID, sqID);
        }
    }


    
    /// <summary>
    /// Only IdleAttack searches for enemy planes, and only while Takeoff, Circling or EscortTarget
    /// is active; every other state turns searching off. A found target is engaged only when no
    /// enemy squad is set, and DogfightWithTarget accepts it because control is enabled in those
    /// states.
    /// </summary>
    public void AlertActions()
    {
        switch (m_CurrentAlert)
        {
            case AlertType.IdleAttack:
                {
                    if (m_CurrentMoveType == MoveType.Circling || m_CurrentMoveType == MoveType.EscortTarget || m_CurrentMoveType == MoveType.Takeoff)
                    {
                        if (!PlaneSearcher.SearchForPlanes)
                        {
                            PlaneSearcher.SetSearchPlane(true);
                        }
                        PlaneSearcher.BehaviourUpdate();
                        if (EnemyPlane == null && PlaneSearcher.TargetPlane != null)
                        {
                            DogfightWithTarget(PlaneSearcher.TargetPlane);
                        }

                    }
                    else
                    {
                        if (PlaneSearcher.SearchForPlanes)
                        {
                            PlaneSearcher.SearchForPlanes = false;
                        }
                    }
                    break;
                }
            default:
                {
                    if (PlaneSearcher.SearchForPlanes)
                    {
                        PlaneSearcher.SearchForPlanes = false;
                    }
                    break;
                }
        }

    }

    public void Sync()
    {

    }

    /// <summary>
    /// The formation layout is chosen by the number of planes, and its anchor moves to the squad's
    /// position with yaw only, so pitch and bank never tilt the formation. Squads of one plane have
    /// no formation and return early.
    /// </summary>
    public void SetPlaneSquadFormationPosition(bool movePlane)
    {
        if (FlyingFormation == null)
        {
            return;
        }
        if (m_allplanes == null || m_allplanes.Length < 2)
        {
            return;
        }
        FlyingFormation.Formations[m_allplanes.Length].Trans[0].parent.transform.position = transform.position;
        FlyingFormation.Formations[m_allplanes.Length].Trans[0].parent.transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        if (movePlane)
        {
            MovePlaneToPosition();
        }
    }

    /// <summary>
    /// Starts at index 1 because the lead is the squad itself. Only planes in their airborne stage
    /// get a slot target, and FormationShiftX passes the slot's sideways offset.
    /// </summary>
    public void MovePlaneToPosition()
    {
        for (int i = 1; i < m_allplanes.Length; i++)
        {
            if (m_allplanes[i] != null)
            {
                if (m_allplanes[i].Plane.CheckInTheAirStage())
                {
                    m_allplanes[i].Plane.m_TargetPos = FlyingFormation.Formations[m_allplanes.Length].Trans[i].position;
                    m_allplanes[i].Plane.FormationShiftX = FlyingFormation.Formations[m_allplanes.Length].Trans[i].localPosition.x;
                }

            }
        }
    }
    /// <summary>
    /// Turns the current move type into steering targets (m_TargetPos, m_TargetAngle,
    /// m_TargetHeight, m_TargetSpeed). PlaneMovement then flies toward them, and attack or landing
    /// progress is sent to NFLSceneManager.
    /// </summary>
    public void MovementLogic()
    {
        switch (m_CurrentMoveType)
        {
            case MoveType.FinishLanding:
                {
                    break;
                }
            case MoveType.Takeoff:
                {
                    if (Target != null)
                    {
                        // Radius example: max speed 20, resist 2 and angular 30°/s give about
                        // 34.4.
                        MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                        m_TargetPos = Target.transform.position;
                        m_Temp_TargetPos = m_TargetPos;
                        m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                        if (!CompareDistanceWithXR(transform.position, m_TargetPos, MinTurningRadius, 1.35f))
                        {
                            if (CompareDistance2D(transform.position, m_TargetPos) && Mathf.Abs(Mathf.DeltaAngle(m_TargetAngle, m_preAngle)) > 90)
                            {
                                m_TargetAngle = m_preAngle;
                            }
                        }
                        else
                        {
                            m_TargetAngle = m_preAngle;
                        }

                    }

                    break;
                }
            case MoveType.Circling:
                {

                    // Produces a loop around m_TargetPos. Once the squad is at least one turning
                    // radius away horizontally and its current heading goal points more than 90°
                    // off the target, the goal snaps back toward the target. Inside that radius
                    // the old heading is kept, so the squad overflies the point and turns back.
                    MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                    m_Temp_TargetPos = m_TargetPos;
                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                    
                    if (CompareDistance2D(transform.position, m_TargetPos) && Mathf.Abs(Mathf.DeltaAngle(m_TargetAngle, m_preAngle)) > 90)
                    {
                        m_TargetAngle = m_preAngle;
                    }

                    break;
                }
            // Heads straight for the point while the wider check passes or while it already lies
            // within 45° of the current heading. When neither holds and the narrow check fails,
            // the squad drops into Circling around the point.
            case MoveType.MoveToPosition:
                {
                    MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                    m_Temp_TargetPos = m_TargetPos;
                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                    if (CompareDistanceWithXR(transform.position, m_TargetPos, MinTurningRadius, 1.35f))
                    {
                        m_TargetAngle = m_preAngle;
                    }
                    else if (Mathf.Abs(Mathf.DeltaAngle(m_preAngle, m_Angle.y)) < 45)
                    {
                        m_TargetAngle = m_preAngle;
                    }
                    else if (!CompareDistanceWithXR(transform.position, m_TargetPos, MinTurningRadius, 0.35f))
                    {
                        ChangeMoveType(MoveType.Circling);
                    }

                    break;
                }
            case MoveType.EscortTarget:
                {
                    if (Target != null)
                    {
                        MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                        m_TargetPos = Target.position;
                        m_Temp_TargetPos = m_TargetPos;
                        m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                        if (!CompareDistanceWithXR(transform.position, m_TargetPos, MinTurningRadius, 1.35f))
                        {
                            if (CompareDistance2D(transform.position, m_TargetPos) && Mathf.Abs(Mathf.DeltaAngle(m_TargetAngle, m_preAngle)) > 90)
                            {
                                m_TargetAngle = m_preAngle;
                            }
                        }
                        else
                        {
                            m_TargetAngle = m_preAngle;
                        }

                    }

                    break;
                }
            // Aims at the drop point instead of the ship. The ship's position is led by its
            // forward speed × 0.26 × DropRange × DistanceRate × 1.1 / (weapon Speed × 0.39), and
            // the aim is then pulled back along the approach line by the drop range. Far out the
            // squad stays at cruise height; nearer it dives to drop height, slows to the drop
            // speed once it gets there, and releases when the final distance check passes, then
            // turns for home.
            case MoveType.TorpedoTarget:
                {
                    if (EnemyShip == null || WeaponData == null)
                    {
                        Debug.LogError("魚雷攻擊時沒有目標船隻或沒有武器資訊!!");
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    if (EnemyShip.sunk)
                    {
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    // Unlike the other cases, the angular resist is not subtracted, so the torpedo
                    // approach uses a wider radius.
                    MinTurningRadius = (m_MaxSpeed) / m_MaxAngular * Mathf.Rad2Deg;
                    m_TargetPos = EnemyShip.transform.position + EnemyShip.transform.forward * EnemyShip.trueSpeed * 0.26f * (WeaponData.DropRange * Wars_Values.DistanceRate * 1.1f / (WeaponData.Speed * 0.39f));
                    m_Temp_TargetDir = (m_TargetPos - transform.position).normalized;
                    m_Temp_TargetDir.y = 0;
                    m_TargetPos += m_Temp_TargetDir * WeaponData.DropRange * Wars_Values.DistanceRate * -1;
                    m_Temp_TargetPos = m_TargetPos;
                    m_preAngle = GetTargetDirection(transform.position, m_Temp_TargetPos);
                    if (!m_ReadyToAttack)
                    {
                        if (CompareDistanceWithXR(m_Pos, m_TargetPos, MinTurningRadius * 12, 1))
                        {
                            m_ClimbRate = m_ClimbOriginal;
                            m_TargetHeight = PlaneData.FlyingHeight;
                        }
                        else
                        {
                            m_ClimbRate = m_DiveRate;
                            m_TargetHeight = WeaponData.DropHeight;
                        }

                        if (transform.position.y <= WeaponData.DropHeight)
                        {
                            m_ReadyToAttack = true;
                        }
                        // When the squad is too close for a proper run, the heading flips by 180°
                        // and the latch drops, so it flies out and comes back in.
                        if (!CompareDistanceWithXR(m_Pos, m_TargetPos, MinTurningRadius * 3.5f, 1))
                        {
                            m_preAngle += 180;
                            m_ReadyToAttack = false;
                        }

                        m_TargetAngle = m_preAngle;
                        if (m_ReadyToAttack)
                        {
                            m_TargetSpeed = m_dropSpeed;
                        }
                        else
                        {
                            m_TargetSpeed = m_MaxSpeed;
                        }
                    }
                    else
                    {
                        if (!CompareDistanceWithXR(transform.position, m_TargetPos, MinTurningRadius, 0.35f))
                        {
                            Target = shipValue.transform;
                            ChangeMoveType(MoveType.ReturningToBase);
                            NFLSceneManager.RequestAirToGroundAttack(shipValue.seatID, sqID, transform.position, transform.eulerAngles.y);

                        }
                        else
                        {
                            m_TargetAngle = m_preAngle;
                            m_TargetHeight = WeaponData.DropHeight;
                        }

                    }

                    break;
                }

            // Leads the ship by the bomb's fall time. In stage 0 the squad climbs to the weapon's
            // flying height and holds altitude once it is high enough. It turns away when too
            // close, and starts the dive (stage 1) when within fall, dive and pitch-over distance.
            // It releases when within BombingDis, then returns home.
            case MoveType.BombingTarget:
                {
                    if (EnemyShip == null || WeaponData == null)
                    {
                        Debug.LogError("炸彈攻擊時沒有目標船隻或沒有武器資訊!!");
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    if (EnemyShip.sunk)
                    {
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                    m_TargetPos = EnemyShip.transform.position + EnemyShip.transform.forward * EnemyShip.trueSpeed * 0.26f * m_bombingTime;
                    BombingDis = m_HorizonSpeed * m_bombingTime;
                    m_Temp_TargetPos = m_TargetPos;
                    if (!m_ReadyToAttack)
                    {
                        
                        // Example: height 300, drop height 50, pitch-over height 6, dive rate 10
                        // and horizontal speed 20 give 244 / 10 × 20 = 488.
                        DiveDis = Mathf.Max(m_Pos.y - WeaponData.DropHeight - m_diveChangingHeight, 0) / m_DiveRate * m_HorizonSpeed;
                        m_preAngle = GetTargetDirection(m_Pos, m_TargetPos);
                        m_TargetHeight = WeaponData.FlyingHeight;

                        if (m_Pos.y > WeaponData.DropHeight + m_diveChangingHeight)
                        {
                            m_ReadyToAttack = true;
                        }
                        if (!CompareDistanceWithXR(m_Pos, m_TargetPos, BombingDis + DiveDis + m_diveChangingDis + MinTurningRadius * 1.5f, 1))
                        {
                            m_preAngle += 180;
                            m_ReadyToAttack = false;
                        }
                        if (m_ReadyToAttack)
                        {
                            m_TargetHeight = m_Pos.y;//慣性飛行
                        }
                        m_TargetAngle = m_preAngle;
                        
                    }
                    else if (!CompareDistanceWithXR(m_Pos, m_TargetPos, BombingDis + DiveDis + m_diveChangingDis, 1) && m_MoveStage == 0)
                    {
                        m_MoveStage = 1;
                        m_ClimbRate = m_DiveRate;
                        m_TargetHeight = WeaponData.DropHeight;
                    }
                    else if (m_MoveStage == 0)
                    {
                        m_preAngle = GetTargetDirection(m_Pos, m_TargetPos);
                        m_TargetAngle = m_preAngle;
                        m_TargetHeight = WeaponData.FlyingHeight;
                    }

                    if (m_MoveStage == 1)
                    {
                        m_preAngle = GetTargetDirection(m_Pos, m_TargetPos);
                        m_TargetAngle = m_preAngle;
                        if (!CompareDistanceWithXR(m_Pos, m_TargetPos, BombingDis, 1))
                        {
                            Target = shipValue.transform;
                            ChangeMoveType(MoveType.ReturningToBase);
                            NFLSceneManager.RequestAirToGroundAttack(shipValue.seatID, sqID, m_Pos, transform.eulerAngles.y);
                        }
                    }

                    break;
                }
            case MoveType.TorpedoPosition:
                {
                    if (WeaponData == null)
                    {
                        Debug.LogError("魚雷攻擊時沒有目標船隻或沒有武器資訊!!");
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    
                    // The squad heads for the chosen point and dives so as to reach drop height
                    // there; the torpedoes run the chosen way.
                    m_TargetAngle = GetTargetDirection(m_Pos, m_TargetPos);
                    // The dive starts when the distance check passes for the horizontal distance
                    // the descent will take, which is the height above drop height / dive rate ×
                    // horizontal speed. The release is reported with the torpedo heading derived
                    // from the stored run direction.
                    if (!CompareDistanceWithXR(m_Pos, m_TargetPos, Mathf.Max(m_Pos.y - WeaponData.DropHeight, 0) / m_DiveRate * m_HorizonSpeed, 1))
                    {
                        m_ClimbRate = m_DiveRate;
                        m_TargetHeight = WeaponData.DropHeight;
                    }
                    // Release happens once the squad reaches drop height plus the current wave
                    // height, so the wave height lifts the release point.
                    if (m_Pos.y <= WeaponData.DropHeight + OceanControlSystem.waveHeight)
                    {
                        Target = shipValue.transform;
                        ChangeMoveType(MoveType.ReturningToBase);
                        NFLSceneManager.RequestAirToGroundAttack(shipValue.seatID, sqID, transform.position, GetTargetDirection(Vector3.zero, m_Temp_TargetDir));

                    }

                    break;
                }
            case MoveType.BombingPosition:
                {
                    if (WeaponData == null)
                    {
                        Debug.LogError("炸彈攻擊時沒有目標船隻或沒有武器資訊!!");
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    // The squad heads for the chosen point and dives where the dive and the
                    // bombs' forward travel end on it.
                    BombingDis = m_HorizonSpeed * m_bombingTime;
                    // Example: height 250, drop height 50, dive rate 10 and horizontal speed 20
                    // give 400 of dive distance, added to the bomb's own forward travel.
                    DiveDis = Mathf.Max(m_Pos.y - WeaponData.DropHeight, 0) / m_DiveRate * m_HorizonSpeed;
                    m_TargetAngle = GetTargetDirection(m_Pos, m_TargetPos);
                    if (!CompareDistanceWithXR(m_Pos, m_TargetPos, BombingDis + DiveDis, 1))
                    {
                        m_ClimbRate = m_DiveRate;
                        m_TargetHeight = WeaponData.DropHeight;
                    }
                    if (m_Pos.y <= WeaponData.DropHeight + OceanControlSystem.waveHeight)
                    {
                        Target = shipValue.transform;
                        ChangeMoveType(MoveType.ReturningToBase);
                        NFLSceneManager.RequestAirToGroundAttack(shipValue.seatID, sqID, transform.position, transform.eulerAngles.y);
                    }

                    break;
                }
            // Chases the enemy squad and matches its height. Fire requests need the height
            // difference within m_attackHeight, the range check and the heading within
            // m_attackAngle. Near the enemy, the target speed matches the enemy's so the squad
            // does not overshoot. If the enemy is gone or no longer flying, the squad circles
            // where it is.
            case MoveType.AirToAirAttack:
                {
                    if (EnemyPlane == null || !EnemyPlane.IsFlying)
                    {
                        m_TargetPos = transform.position;
                        EnemyPlane = null;
                        ChangeMoveType(MoveType.Circling);
                        break;
                    }
                    MinTurningRadius = (m_MaxSpeed - m_AngularResist) / m_MaxAngular * Mathf.Rad2Deg;
                    m_TargetPos = EnemyPlane.transform.position;
                    m_Temp_TargetPos = m_TargetPos;
                    m_TargetHeight = EnemyPlane.transform.position.y;
                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                    m_attackAngleDiff = Mathf.Abs(Mathf.DeltaAngle(m_preAngle, transform.eulerAngles.y));
                    if (m_attackAngleDiff > 180)
                    {
                        m_attackAngleDiff -= 180;
                    }
                    m_TargetAngle = m_preAngle;
                    m_TargetSpeed = m_MaxSpeed;
                    if (Mathf.Abs(EnemyPlane.transform.position.y - transform.position.y) <= m_attackHeight)
                    {
                        if (!CompareDistanceWithXR(transform.position, m_TargetPos, m_attackRange, 1))
                        {
                            if (!CompareDistanceWithXR(transform.position, m_TargetPos, m_attackRange * 0.75f, 1))
                            {
                                m_TargetSpeed = EnemyPlane.FlyingSquadSpeed;
                            }
                            if (m_attackAngleDiff <= m_attackAngle)
                            {
                                // With the timer set to 0.5 on reacquiring the enemy, the first
                                // request goes out after half a second and then one each second.
                                m_attackTimer += Time.deltaTime;
                                if (m_attackTimer >= 1f)
                                {
                                    m_attackTimer = 0f;

                                    NFLSceneManager.RequestAerialAttack(shipValue.seatID, sqID, EnemyPlane.shipValue.seatID, EnemyPlane.sqID);
                                }
                            }
                            else
                            {
                                m_attackTimer = 0.5f;
                            }
                        }
                        else
                        {

                            m_attackTimer = 0.5f;
                        }
                    }
                    else
                    {
                        m_attackTimer = 0.5f;
                    }
                    break;
                }
            // Orbits the carrier at the larger of 1.5 × the full-speed turning radius and the
            // plane's CirclingRadius. m_Temp_TargetPos keeps the approach point behind runway 0's
            // landing position, while m_TargetPos is the point on the circle at CircleTimer
            // degrees. CircleTimer advances each call by max speed × (2 − clamped DistanceRate) /
            // radius: speed 20, radius 200 and a rate of 1 add 0.1°.
            case MoveType.ReturningToBase:
                {
                    MinTurningRadius = Mathf.Max((m_MaxSpeed) / m_MaxAngular * Mathf.Rad2Deg * 1.5f, PlaneData.CirclingRadius);
                    m_TargetPos = The_Hanger.GetLandingPos(0) + Target.forward * -1 * MinTurningRadius;
                    m_Temp_TargetPos = m_TargetPos;
                    m_TargetPos = new Vector3(Target.position.x, 0, Target.position.z) + new Vector3(Mathf.Sin(CircleTimer * Mathf.Deg2Rad), 0, Mathf.Cos(CircleTimer * Mathf.Deg2Rad)) * MinTurningRadius;

                    CircleTimer += m_MaxSpeed * (2 - Mathf.Clamp01(DistanceRate(m_Pos, m_TargetPos, MinTurningRadius, 1))) / MinTurningRadius;
                    if (CircleTimer > 360)
                    {
                        CircleTimer -= 360;
                    }
                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                    m_TargetAngle = m_preAngle;
                    m_TargetSpeed = (Mathf.Clamp01(DistanceRate(m_Pos, m_TargetPos, MinTurningRadius, 0.5f))) * m_MaxSpeed;
                    // Once a second, unless a request is already pending, the approach-point check
                    // decides whether to ask the ship for a runway that fits the float flag and
                    // wing width. When none is free (-1), it tries again the next second.
                    if (timer >= 1)
                    {
                        
                        if (!_cmdSend)
                        {
                            
                            if (!CompareDistanceWithXR(m_Pos, m_Temp_TargetPos, MinTurningRadius, 1.75f))
                            {
                                SquadInfo.landingRunwayID = shipValue.CheckAvailableRunway(PlaneData.FloatPlane, PlaneData.WingWidth);
                                if (SquadInfo.landingRunwayID != -1)
                                {
                                    _cmdSend = true;
                                    NFLSceneManager.RequestPlaneSquadLanding(shipValue.seatID, sqID, SquadInfo.landingRunwayID);
                                }
                            }
                        }
                    }

                    break;
                }
            // Keeps the return orbit around the assigned runway's landing point and flies 10 above
            // landing height. Planes land one after another, with TakeoffDelay reused as a landing
            // timer: plane i waits the runway's landing delay × (remaining planes − i − 1), so the
            // highest index lands first and the lead lands last. A delay of 3 with 4 planes gives
            // 0, 3, 6 and 9 s.
            case MoveType.Landing:
                {
                    MinTurningRadius = Mathf.Max((m_MaxSpeed) / m_MaxAngular * Mathf.Rad2Deg * 1.5f, PlaneData.CirclingRadius);
                    m_TargetPos = The_Hanger.GetLandingPos(SquadInfo.landingRunwayID) + Target.forward * -1 * MinTurningRadius;
                    m_Temp_TargetPos = m_TargetPos;
                    m_TargetPos = new Vector3(Target.position.x, 0, Target.position.z) + new Vector3(Mathf.Sin(CircleTimer * Mathf.Deg2Rad), 0, Mathf.Cos(CircleTimer * Mathf.Deg2Rad)) * MinTurningRadius;

                    CircleTimer += m_MaxSpeed * (2 - Mathf.Clamp01(DistanceRate(m_Pos, m_TargetPos, MinTurningRadius, 1))) / MinTurningRadius;
                    if (CircleTimer > 360)
                    {
                        CircleTimer -= 360;
                    }
                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                    m_TargetAngle = m_preAngle;
                    m_TargetSpeed = (Mathf.Clamp01(DistanceRate(m_Pos, m_TargetPos, MinTurningRadius, 0.5f))) * m_MaxSpeed;
                    Vector3 tempLandingPos = The_Hanger.GetLandingPos(SquadInfo.landingRunwayID);
                    m_TargetHeight = tempLandingPos.y + 10;
                    for (int i = 0; i < m_allplanes.Length; i++)
                    {
                        if (m_allplanes[i] != null)
                        {
                            if (!m_allplanes[i].Plane.FixAnimtaion)
                            {
                                m_allplanes[i].TakeoffDelay += Time.deltaTime;
                                if (m_allplanes[i].TakeoffDelay >= The_Hanger.GetLandingDelay(SquadInfo.landingRunwayID) * (m_remainPlanes - i - 1))
                                {
                                    switch (m_allplanes[i].step)
                                    {
                                        case 0:
                                            {
                                                if (i == 0)
                                                {
                                                    m_TargetPos = tempLandingPos + shipValue.ShipForward * -1 * MinTurningRadius;
                                                    m_Temp_TargetPos = m_TargetPos;
                                                    m_TargetHeight = m_TargetPos.y;
                                                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                                                    m_TargetAngle = m_preAngle;
                                                    m_TargetSpeed = m_MaxSpeed;
                                                    m_allplanes[i].Plane.m_Pos = m_Pos;
                                                    m_allplanes[i].Plane.m_TargetPos = m_TargetPos;
                                                }
                                                else
                                                {
                                                    m_allplanes[i].Plane.SetSpeed = true;
                                                    m_allplanes[i].Plane.m_TargetSpeed = m_MaxSpeed;
                                                    m_allplanes[i].Plane.m_TargetPos = tempLandingPos + shipValue.ShipForward * -1 * MinTurningRadius;
                                                }                                                    
                                                // Step 0 flies to a point one radius behind the
                                                // landing spot along the ship's forward axis. It
                                                // ends once the plane is within 10 of landing height
                                                // and the base distance check against that point
                                                // with 20 passes.
                                                if (Mathf.Abs(m_allplanes[i].Plane.m_Pos.y - tempLandingPos.y) <= 10 && !CompareDistanceWithXR(m_allplanes[i].Plane.m_Pos, m_allplanes[i].Plane.m_TargetPos, 20, 1))
                                                {                                                    
                                                    m_allplanes[i].step++;
                                                }
                                                break;
                                            }
                                        case 1:
                                            {
                                                if (i == 0)
                                                {
                                                    m_TargetSpeed = The_Hanger.GetLandingSpeed(SquadInfo.landingRunwayID);
                                                    m_TargetPos = tempLandingPos;
                                                    m_Temp_TargetPos = m_TargetPos;
                                                    m_TargetHeight = m_TargetPos.y;
                                                    m_preAngle = GetTargetDirection(transform.position, m_TargetPos);
                                                    m_TargetAngle = m_preAngle;
                                                    m_allplanes[i].Plane.m_Pos = m_Pos;
                                                    m_allplanes[i].Plane.m_TargetPos = m_TargetPos;
                                                }
                                                else
                                                {
                                                    m_allplanes[i].Plane.SetSpeed = true;
                                                    m_allplanes[i].Plane.m_TargetSpeed = The_Hanger.GetLandingSpeed(SquadInfo.landingRunwayID);
                                                    m_allplanes[i].Plane.m_TargetPos = tempLandingPos;
                                                }
                                                // Step 1 approaches the landing spot at landing
                                                // speed. Within 5, the plane hands over to the
                                                // hangar's landing animation, and the lead's
                                                // handover puts the squad into MainPlaneLanding.
                                                if (!CompareDistanceWithXR(m_allplanes[i].Plane.m_Pos, m_allplanes[i].Plane.m_TargetPos, 5f, 1))
                                                {
                                                    m_allplanes[i].Plane.SetSpeed = false;
                                                    m_allplanes[i].Plane.FixAnimtaion = true;
                                                    m_allplanes[i].step++;
                                                    The_Hanger.SetLandingAnimation(m_allplanes[i], SquadInfo.landingRunwayID);
                                                    if (i == 0)
                                                    {
                                                        ChangeMoveType(MoveType.MainPlaneLanding);
                                                    }
                                                    
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
            default:
                {

                    break;
                }
        }
    }

    /// <summary>
    /// Integrates one frame. The yaw rate accelerates toward max angular while any heading error
    /// remains, and the speed accelerates toward its target. The height moves at the climb rate
    /// scaled by the speed fraction. The heading turns toward its target, bank and pitch follow the
    /// yaw rate and the vertical motion, and the position advances along the level forward
    /// direction at the horizontal speed.
    /// </summary>
    public void PlaneMovement()
    {
        angleDiff = Mathf.DeltaAngle(m_TargetAngle, transform.eulerAngles.y);
        if (!Mathf.Approximately(Mathf.Abs(angleDiff), 0))
        {
            m_TargetRotSpeed = m_MaxAngular;
        }
        else
        {
            m_TargetRotSpeed = 0;
        }

        // A change of turn direction zeroes the yaw rate, so reversing a turn builds up from rest
        // instead of carrying the old rate.
        if (m_lastRotSign != Mathf.Sign(angleDiff))
        {
            m_RotSpeed = 0;
            m_lastRotSign = Mathf.Sign(angleDiff);
        }

        if (m_RotSpeed != m_TargetRotSpeed)
        {
            if (m_TargetRotSpeed - m_RotSpeed > 0)
            {

                m_RotSpeed += Mathf.Sign(m_TargetRotSpeed - m_RotSpeed) * m_AngularAcc * Time.deltaTime;
                if (m_RotSpeed > m_TargetRotSpeed)
                {
                    m_RotSpeed = m_TargetRotSpeed;
                }
            }
            else
            {
                m_RotSpeed += Mathf.Sign(m_TargetRotSpeed - m_RotSpeed) * m_AngularAcc * Time.deltaTime;
                if (m_RotSpeed < m_TargetRotSpeed)
                {
                    m_RotSpeed = m_TargetRotSpeed;
                }
            }
        }
        if (m_Speed != m_TargetSpeed)
        {
            if (m_TargetSpeed - m_Speed > 0)
            {
                m_Speed += Mathf.Sign(m_TargetSpeed - m_Speed) * m_Acc * Time.deltaTime;
                if (m_Speed > m_TargetSpeed)
                {
                    m_Speed = m_TargetSpeed;
                }
            }
            else
            {
                m_Speed += Mathf.Sign(m_TargetSpeed - m_Speed) * m_Acc * Time.deltaTime;
                if (m_Speed < m_TargetSpeed)
                {
                    m_Speed = m_TargetSpeed;
                }
            }
            if (m_Speed > m_MaxSpeed)
            {
                m_Speed = m_MaxSpeed;
            }
        }


        m_Pos = transform.position;
        m_Dir = transform.forward;
        m_Angle.x = transform.eulerAngles.x;
        m_Angle.y = transform.eulerAngles.y;
        m_Angle.z = transform.eulerAngles.z;

        // Euler angles come back as 0 to 360. Folding them into −180 to 180 lets the bank and
        // pitch comparisons below work with signed values.
        if (m_Angle.z > 180)
        {
            m_Angle.z -= 360;
        }
        if (m_Angle.x > 180)
        {
            m_Angle.x -= 360;
        }

        m_lastPos = m_Pos;

        if (m_Pos.y != m_TargetHeight)
        {
            if (m_TargetHeight - m_Pos.y > 0)
            {
                // Climb scales with speed: at half the maximum speed the squad climbs at half the
                // rate. At a standstill the height stays where it is.
                m_Pos.y += Mathf.Sign(m_TargetHeight - m_Pos.y) * m_ClimbRate * (m_Speed / m_MaxSpeed) * Time.deltaTime;
                if (m_Pos.y > m_TargetHeight)
                {
                    m_Pos.y = m_TargetHeight;
                }
            }
            else
            {
                m_Pos.y += Mathf.Sign(m_TargetHeight - m_Pos.y) * m_ClimbRate * (m_Speed / m_MaxSpeed) * Time.deltaTime;
                if (m_Pos.y < m_TargetHeight)
                {
                    m_Pos.y = m_TargetHeight;
                }
            }
        }



        m_Angle.y = Mathf.MoveTowardsAngle(m_Angle.y, m_TargetAngle, m_RotSpeed * Time.deltaTime);
        m_TrueAngular = Mathf.DeltaAngle(m_Angle.y, transform.eulerAngles.y) / Time.deltaTime;
        // Bank is proportional to the actual turn rate: turning at the full rate gives 50°, at
        // half rate 25°. The bank then eases toward that value at 50° per second.
        m_SmoothZ = (50 * m_TrueAngular) / m_MaxAngular;

        if (m_Angle.z != m_SmoothZ)
        {
            if (m_Angle.z > m_SmoothZ)
            {
                m_Angle.z -= 50 * Time.deltaTime;

                if (m_Angle.z < m_SmoothZ)
                {
                    m_Angle.z = m_SmoothZ;
                }
            }
            else
            {
                m_Angle.z += 50 * Time.deltaTime;
                if (m_Angle.z > m_SmoothZ)
                {
                    m_Angle.z = m_SmoothZ;
                }
            }
        }

        // Turning costs speed: max speed 20 and resist 2 cap a full-rate turn at 18 and a
        // half-rate turn at 19.
        m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed - m_AngularResist * Mathf.Abs(m_TrueAngular) / m_MaxAngular);


        m_Dir.y = 0;
        // Pitch is −asin(height change / distance flown this frame): rising 0.1 over 0.4 gives
        // about −14.5°, where negative x in Unity is nose up. The clamp keeps asin defined, and
        // the pitch then eases toward this value at 50° per second.
        m_SmoothX = Mathf.Asin(Mathf.Clamp((m_Pos.y - m_lastPos.y) / (m_Speed * Time.deltaTime), -1, 1)) * Mathf.Rad2Deg * -1;
        if (m_Angle.x != m_SmoothX)
        {
            if (m_Angle.x > m_SmoothX)
            {
                m_Angle.x -= 50 * Time.deltaTime;

                if (m_Angle.x < m_SmoothX)
                {
                    m_Angle.x = m_SmoothX;
                }
            }
            else
            {
                m_Angle.x += 50 * Time.deltaTime;
                if (m_Angle.x > m_SmoothX)
                {
                    m_Angle.x = m_SmoothX;
                }
            }
        }

        // Only the horizontal part of the speed moves the squad forward, because height changes
        // were already applied above.
        m_HorizonSpeed = m_Speed * Mathf.Cos(m_Angle.x * Mathf.Deg2Rad);

        m_Pos += m_Dir.normalized * m_HorizonSpeed * Time.deltaTime;
    }

    /// <summary>
    /// The command methods return 0 when accepted, and -1 when control is disabled, when an attack
    /// has no weapons left, or when TorpedoTarget gets no target.
    /// </summary>
    public int MoveToPosition(Vector3 pos)
    {
        if (!_allowControl)
        {
            return -1;
        }
        m_TargetPos = pos;
        ChangeMoveType(MoveType.MoveToPosition);
        return 0;
    }

    public int EscortTarget(Transform tar)
    {
        if (!_allowControl)
        {
            return -1;
        }
        Target = tar;
        ChangeMoveType(MoveType.EscortTarget);
        return 0;
    }

    public int BombingPosition(Vector3 pos)
    {
        if (!_allowControl)
        {
            return -1;
        }
        if (m_remainWeapons <= 0)
        {
            return -1;
        }
        m_TargetPos = pos;
        ChangeMoveType(MoveType.BombingPosition);

        return 0;
    }

    public int BombingTarget(Transform tar)
    {
        if (!_allowControl)
        {
            return -1;
        }
        if (m_remainWeapons <= 0)
        {
            return -1;
        }
        // A repeated call while already on this attack only retargets, so the approach stage and
        // latch are not reset.
        if (m_CurrentMoveType != MoveType.BombingTarget)
        {
            ChangeMoveType(MoveType.BombingTarget);
        }
        EnemyShip = tar.GetComponent<Wars_ShipLocalValue>();
        Target = tar;        
        return 0;
    }

    public int TorpedoRunPosition(Vector3 pos, Vector3 dir)
    {
        if (!_allowControl)
        {
            return -1;
        }
        if (m_remainWeapons <= 0)
        {
            return -1;
        }
        m_TargetPos = pos;
        // The run direction is kept for the heading reported at release.
        m_Temp_TargetDir = dir;
        ChangeMoveType(MoveType.TorpedoPosition);        
        return 0;
    }

    public int TorpedoTarget(Transform tar)
    {
        if (!_allowControl)
        {
            return -1;
        }
        if (tar == null)
        {
            return -1;
        }
        if (m_remainWeapons <= 0)
        {
            return -1;
        }
        if (m_CurrentMoveType != MoveType.TorpedoTarget)
        {
            ChangeMoveType(MoveType.TorpedoTarget);
        }        
        Target = tar;
        EnemyShip = tar.GetComponent<Wars_ShipLocalValue>();
        
        return 0;
    }

    public int DogfightWithTarget(NFL_PlaneSquad tar)
    {
        if (!_allowControl)
        {
            return -1;
        }
        EnemyPlane = tar;
        ChangeMoveType(MoveType.AirToAirAttack);
        return 0;
    }

    public int BackToCarrier()
    {
        if (!_allowControl)
        {
            return -1;
        }
        
        Target = shipValue.transform;
        ChangeMoveType(MoveType.ReturningToBase);
        return 0;
    }

    /// <summary>
    /// Restores the climb rate and clears firing. For position attacks it also puts the height,
    /// speed and stage back to cruise values, without changing the move type.
    /// </summary>
    public void ResetStage()
    {
        m_ClimbRate = m_ClimbOriginal;

        switch (m_CurrentMoveType)
        {                            
            case MoveType.Circling:
                {
                    break;
                }
            case MoveType.MoveToPosition:
                {

                    break;
                }
            case MoveType.TorpedoPosition:
                {
                    m_TargetHeight = PlaneData.FlyingHeight;
                    m_MoveStage = 0;
                    break;
                }
            case MoveType.BombingPosition:
                {
                    m_TargetSpeed = m_MaxSpeed;
                    m_MoveStage = 0;
                    m_TargetHeight = PlaneData.FlyingHeight;
                    break;
                }
        }
        m_attacking = false;
        m_FiringTimer = 0;
    }

    /// <summary>
    /// Callbacks are added with +=, so several listeners can subscribe, and each one receives every
    /// reported state change.
    /// </summary>
    public void SetFlyingSqaudActionCallback(CommandChangedResponse callback)
    {
        m_FinishDelegate += callback;
    }

    public delegate void CommandChangedResponse(int FlyingSquadID, MoveType ChangedStage);

    public void RemainCountChangeCallback(RemainPlanesWeaponChanged callback)
    {
        m_RemainChange += callback;
    }

    public delegate void RemainPlanesWeaponChanged(int FlyingSquadID, int planeCount, int weaponCount);

    /// <summary>
    /// Called when a plane leaves the deck. For the lead (id 0) the squad adopts the launch speed,
    /// and if it is still in MainPlaneTakeoff it jumps to the lead's pose and becomes Takeoff; the
    /// lead plane's transform then snaps to the squad. With setRunway, the runway is released if
    /// this plane was the last of its runway's list.
    /// </summary>
    public void SquadPlaneHasTakeoff(int id , Vector3 pos , Vector3 eulerAngles , float speed , bool setRunway)
    {
        if (id == 0)
        {
            m_Speed = speed;
            if (m_CurrentMoveType == MoveType.MainPlaneTakeoff)
            {
                transform.position = pos;
                transform.eulerAngles = eulerAngles;
                ChangeMoveType(MoveType.Takeoff);
            }
            m_allplanes[0].Plane.transform.position = transform.position;
            m_allplanes[0].Plane.transform.eulerAngles = transform.eulerAngles;
            isSync = true;
        }
        if (setRunway)
        {
            if(CheckLastUseRunwayID(id))
            {
                ResetUsedRunway(m_allplanes[id].UsedRunwayID);
            }
        }
        
    }

    /// <summary>
    /// True only when id equals the highest member number recorded for the plane's runway. Missing
    /// or empty lists return false, and so does any index error caught below, such as an id outside
    /// m_allplanes.
    /// </summary>
    bool CheckLastUseRunwayID(int id)
    {
        if (RunwayLastPlane == null || RunwayLastPlane.Count <= m_allplanes[id].UsedRunwayID)
        {
            return false;
        }
        if (RunwayLastPlane[m_allplanes[id].UsedRunwayID] == null || RunwayLastPlane[m_allplanes[id].UsedRunwayID].Count <= 0)
        {
            return false;
        }
        try
        {
            return id == RunwayLastPlane[m_allplanes[id].UsedRunwayID][RunwayLastPlane[m_allplanes[id].UsedRunwayID].Count - 1];
        }catch
        {
            return false;
        }
    }

    /// <summary>
    /// Releases this squad's slots on one runway. It zeroes the waiting counts of every hangar in
    /// the squad's preparation list, not only this runway's, and notifies the ship. The runway
    /// status is rechecked only when no takeoff time is pending there. After the last runway is
    /// gone during Takeoff, the squad moves on to EscortTarget.
    /// </summary>
    void ResetUsedRunway(int UsedRunwayID)
    {
        

        for (int i = 0; i < shipValue.RunwayUsedSquad[UsedRunwayID].Count; i++)
        {
            if (shipValue.RunwayUsedSquad[UsedRunwayID][i] == sqID)
            {
                shipValue.RunwayUsedSquad[UsedRunwayID][i] = -1;
            }
        }
        for (int i = 0; i < SquadInfo.planePreparationInfos.Length; i++)
        {
            shipValue.HangerDistribution[shipValue.shipData.planeData[0].Runway[SquadInfo.planePreparationInfos[i].runwayID].CorrespondingHangerID[SquadInfo.planePreparationInfos[i].hangerIndex]] = 0;
        }
        shipValue.TakeoffLandingStatusChanged();
        

        SquadUsedRunway.Remove(UsedRunwayID);
        if (shipValue.RunwayTakeoffTime[UsedRunwayID] <= 0)
        {
            shipValue.CheckRunwayStatus(UsedRunwayID);
        }
        
        
        if (SquadUsedRunway.Count <= 0 && m_CurrentMoveType == MoveType.Takeoff)
        {
            ChangeMoveType(MoveType.EscortTarget);
        }
        RunwayLastPlane[UsedRunwayID].Clear();
    }

    /// <summary>
    /// Compares squared horizontal distance against the squared turning radius, which avoids a
    /// square root. True when at least one radius apart.
    /// </summary>
    bool CompareDistance2D(Vector3 posA , Vector3 posB)
    {
        return (posB.x - posA.x) * (posB.x - posA.x) + (posB.z - posA.z) * (posB.z - posA.z) >= MinTurningRadius * MinTurningRadius;
    }

    /// <summary>
    /// Same test against half the turning radius.
    /// </summary>
    bool CompareDistance2D2X(Vector3 posA, Vector3 posB)
    {
        return (posB.x - posA.x) * (posB.x - posA.x) + (posB.z - posA.z) * (posB.z - posA.z) >= MinTurningRadius * 0.5f * (MinTurningRadius * 0.5f);
    }



    /// <summary>
    /// Stores a position update from the network and starts the 3.5 s local motion window. A
    /// non-owner squad switches to SyncObject, takes the lead out of the takeoff list and snaps it
    /// into the air.
    /// </summary>
    public void SetSyncPositionInfo(Vector3 pos , float rot)
    {
        m_hasSync = true;
        m_syncPos = pos;
        m_syncRot = rot;
        m_lastSyncTimer = 3.5f;
        m_SyncedPos = false;
        if (m_CurrentMoveType != MoveType.SyncObject && !shipValue.isOwner)
        {

            ChangeMoveType(MoveType.SyncObject);
            if (m_allplanes != null)
            {
                The_Hanger.RemovePlaneFromTakeoffList(m_allplanes[0]);
                ForcePlaneToSync(true, m_allplanes[0].Plane , 0);
                ChangeMoveType(MoveType.SyncObject);
            }
        }
    }

    /// <summary>
    /// Overwrites the steering targets and the climb rate. The speed, angle and height are also
    /// kept as sync values for ForcePlaneToSync to reuse.
    /// </summary>
    public void SetControlSyncInfo(float targetSpeed, float targetAngle , float targetHeight , float climbRate)
    {
        m_TargetAngle = m_syncTargetAngle = targetAngle;
        m_TargetHeight = m_syncTargetHeight = targetHeight;
        m_TargetSpeed = m_syncTargetSpeed = targetSpeed;
        m_ClimbRate = climbRate;
    } 

    /// <summary>
    /// Spawns the weapons of a release the server has confirmed. The count is deducted and
    /// reported, and performance is restored once no weapons remain. The formation anchor moves to
    /// the drop pose. Each surviving plane releases up to its per-plane number of weapons while
    /// count lasts, all using mount positions read from the lead plane. Spread values come from
    /// NFLSceneManager.GetRandomTableFixed at consecutive indices starting from randomID.
    /// </summary>
    public void SquadAttackWithWeapon(Vector3 DropPos, float DropRotY, int hitID, int count , int randomID)
    {
        if (PlaneData == null)
        {
            Debug.LogError(gameObject.name + "沒有飛機資訊(sqID:" + sqID + ") , 但是SquadAttackWithWeapon卻被呼叫");
            return;
        }
        if (WeaponData == null)
        {
            Debug.LogError(gameObject.name + "沒有攜帶武器(sqID:" + sqID + ") , 但是SquadAttackWithWeapon卻被呼叫");
            return;
        }

        m_remainWeapons -= count;
        if (m_RemainChange != null)
        {
            m_RemainChange(sqID, m_remainPlanes, m_remainWeapons);
        }

        

        if (m_remainWeapons <= 0)
        {
            PerformanceInitialization(PlaneData, WeaponData , SquadInfo.isPlugFuel);
        }
        
        
        int maxWeaponPerCount = 0;
        Vector3[] weaponPos = null;
        Vector3[] weaponAngle = null;
                
        for (int i = 0; i < PlaneData.WeaponPerCount.Length; i++)
        {
            
            if (PlaneData.WeaponUsed[i] == WeaponData.PlaneWeaponID)
            {
                maxWeaponPerCount = PlaneData.WeaponPerCount[i];
                break;
            }
        }
        // Planes with no matching weapon entry release one weapon each.
        maxWeaponPerCount = maxWeaponPerCount == 0 ? 1 : maxWeaponPerCount;
        NFL_bullet bullet = null;
        
               
        
        float H_Speed = Mathf.Asin(Mathf.Min( Mathf.Clamp(m_DiveRate / m_MaxSpeed, -1, 1) , WeaponData.FlyingHeight - WeaponData.DropHeight)) * Mathf.Rad2Deg * -1;
        H_Speed = m_MaxSpeed * Mathf.Cos(H_Speed * Mathf.Deg2Rad);
        for (int i = 0; i < m_allplanes.Length; i++)
        {
            if (i >= m_remainPlanes)
            {
                break;
            }
            if (i == 0)
            {
                FlyingFormation.Formations[m_allplanes.Length].Trans[0].parent.transform.position = DropPos;
                FlyingFormation.Formations[m_allplanes.Length].Trans[0].parent.transform.eulerAngles = new Vector3(0, DropRotY, 0);

                weaponPos = new Vector3[maxWeaponPerCount];
                weaponAngle = new Vector3[maxWeaponPerCount];
            }

            for (int j = 0; j < maxWeaponPerCount; j++)
            {
                if (count > 0)
                {
                    if (i == 0)
                    {
                        m_allplanes[i].Plane.GetWeaponObjectPosDir(WeaponData.PlaneWeaponID, j, out weaponPos[j], out weaponAngle[j]);
                    }
                    bullet = m_allplanes[i].Plane.GetWeaponObject(WeaponData.PlaneWeaponID, j);

                    Vector3 tempSpreadAngle = weaponAngle[j];
                    // A table value of 0.75 with 10° of horizontal spread turns the weapon 5° to
                    // the right.
                    tempSpreadAngle.y += (NFLSceneManager.GetRandomTableFixed(randomID++) - 0.5f) * 2 * m_spreadH;

                    // Converts pitch and yaw into a unit direction: x = cos p·sin y, y = −sin p, z
                    // = cos p·cos y. The formation slot then turns it into world space.
                    Vector3 bulletStartDir = new Vector3(Mathf.Cos(tempSpreadAngle.x * Mathf.Deg2Rad) * Mathf.Sin(tempSpreadAngle.y * Mathf.Deg2Rad) , Mathf.Sin(tempSpreadAngle.x * -1 * Mathf.Deg2Rad) , Mathf.Cos(tempSpreadAngle.x * Mathf.Deg2Rad) * Mathf.Cos(tempSpreadAngle.y * Mathf.Deg2Rad)); 

                    tempSpreadAngle = bulletStartDir;
                    tempSpreadAngle = FlyingFormation.Formations[m_allplanes.Length].Trans[i].TransformDirection(tempSpreadAngle);
                    bulletStartDir = tempSpreadAngle;
                    // The vertical component is replaced by one frame of dive before normalising.
                    // The speed is H_Speed reduced by a random share of the forward spread, and it
                    // never goes below 0.
                    bulletStartDir.y = m_DiveRate * Time.deltaTime * -1;
                    bulletStartDir.Normalize();
                    bulletStartDir = bulletStartDir * Mathf.Max( H_Speed - m_spreadF * NFLSceneManager.GetRandomTableFixed(randomID++), 0);                        
                    // count − 1 is the number of weapons still to come after this one.
                    bullet.StartShootingWithInitSpeed(shipValue.playerTeam, shipValue.seatID, sqID, hitID, count - 1, WeaponData.BulletType, FlyingFormation.Formations[m_allplanes.Length].Trans[i].TransformPoint(weaponPos[j]), tempSpreadAngle, m_weaponRange * Wars_Values.DistanceRate, m_safeRange * Wars_Values.DistanceRate, m_weaponSpeed * 0.26f, bulletStartDir);
                    count -= 1;
                }
            }            
            m_allplanes[i].Plane.ShootPlaneWeapon();
            
        }
    }

    /// <summary>
    /// Each failure handler clears the pending-request flag only in the state its request belongs
    /// to, so a late failure cannot unblock a different phase.
    /// </summary>
    public void RequestDeckPrepareFailed()
    {
        if (m_CurrentMoveType != MoveType.FinishLanding)
        {
            return;
        }
        _cmdSend = false;
    }

    public void LandingRequestFailed()
    {
        if (m_CurrentMoveType != MoveType.ReturningToBase)
        {
            return;
        }
        _cmdSend = false;
    }

    public void LandingFinishFailed()
    {
        if (m_CurrentMoveType != MoveType.MainPlaneLanding)
        {
            return;
        }
        _cmdSend = false;
    }

    /// <summary>
    /// For a ship owner, the lead's removal during MainPlaneLanding means the landing animation is
    /// over, so the squad reports landing finished once and marks the request as sent.
    /// </summary>
    public void RemovedSquadPlane(int id)
    {
        if (m_allplanes == null || id >= m_allplanes.Length)
        {
            return;
        }
        if (shipValue.isOwner && id == 0 && m_CurrentMoveType == MoveType.MainPlaneLanding)
        {
            ChangeMoveType(MoveType.RequestLanded);
            _cmdSend = true;
            NFLSceneManager.RequestLandingFinished(shipValue.seatID, sqID);
        }
    }

    

    /// <summary>
    /// Ends a flight. The squad returns to FinishLanding, the landing runway is released, and, when
    /// counting, the surviving planes go back into the ship's stock. Every queued hangar animation
    /// is then released and the plane array dropped. If planes, plane data or the hangar are
    /// missing, it returns before touching the queue.
    /// </summary>
    public void SquadFinishLand(bool countPlane)
    {
        ChangeMoveType(MoveType.FinishLanding);
        shipValue.SquadFinishedLanding(SquadInfo.landingRunwayID);
        m_isFlying = false;
        _cmdSend = false;
        m_hasSync = false;
        if (countPlane)
        {
            shipValue.RemainPlaneCount[SquadInfo.shipPlaneIndex] += m_remainPlanes;
        }
        if (m_allplanes == null)
        {
            return;
        }
        if (PlaneData == null)
        {
            return;
        }
        if (The_Hanger == null)
        {
            return;
        }

        for (int i = 0; i < SquadTakeoffQueue.Count; i++)
        {
            for (int j = 0; j < SquadTakeoffQueue[i].thePlanes.Count; j++)
            {
                if (SquadTakeoffQueue[i].thePlanes[j] != null)
                {
                    The_Hanger.RemovePlaneFromAnimation(SquadTakeoffQueue[i].thePlanes[j], PlaneData);
                    
                }
                SquadTakeoffQueue[i].thePlanes[j] = null;
            }
            SquadTakeoffQueue[i].thePlanes.Clear();
        }
        SquadTakeoffQueue.Clear();

        for (int i = 0; i < m_allplanes.Length; i++)
        {
            m_allplanes[i] = null;
        }
        m_allplanes = null;
    }


    public void ForceChangeMoveType(MoveType m)
    {
        ChangeMoveType(m);
    }

    /// <summary>
    /// Every state change resets the per-phase values: height to cruise, stage 0, climb rate,
    /// latch, speed and firing. Control is enabled for the range MainPlaneTakeoff through
    /// ReturningToBase, and the switch then disables MainPlaneTakeoff, so commands work from
    /// Takeoff through ReturningToBase. The enemy squad is kept only for AirToAirAttack, and
    /// listeners hear of the change on the next BehaviourUpdate.
    /// </summary>
    void ChangeMoveType(MoveType m)
    {
        if (PlaneData != null)
        {
            m_TargetHeight = PlaneData.FlyingHeight;
        }
        else
        {
            m_TargetHeight = OceanControlSystem.waveHeight + 50;
        }
        _allowControl = true;
        m_MoveStage = 0;
        m_ClimbRate = m_ClimbOriginal;
        m_ReadyToAttack = false;
        m_TargetSpeed = m_MaxSpeed;
        m_attacking = false;
        if (m >= MoveType.MainPlaneTakeoff && m <= MoveType.ReturningToBase)
        {
            _allowControl = true;
        }
        else
        {
            _allowControl = false;
        }
        if (m != MoveType.AirToAirAttack)
        {
            EnemyPlane = null;
        }
        
        switch (m)
        {
            case MoveType.FinishLanding:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.WaitForTakeOff:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.ReadyToTakeoff:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.MainPlaneTakeoff:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.Takeoff:
                {
                    break;
                }
            case MoveType.Circling:
                {
                    break;
                }
            case MoveType.MoveToPosition:
                {
                    break;
                }
            case MoveType.EscortTarget:
                {
                    break;
                }
            case MoveType.BombingPosition:
                {

                    break;
                }
            case MoveType.BombingTarget:
                {

                    break;
                }
            case MoveType.TorpedoPosition:
                {

                    break;
                }
            case MoveType.TorpedoTarget:
                {

                    break;
                }
            case MoveType.AirToAirAttack:
                {

                    break;
                }
            case MoveType.ReturningToBase:
                {
                    break;
                }
            case MoveType.Landing:
                {
                    _allowControl = false;
                    // Landing descends at three times the normal climb rate.
                    m_ClimbRate = m_ClimbOriginal * 3;
                    break;
                }
            case MoveType.MainPlaneLanding:
                {

                    _allowControl = false;
                    break;
                }
            case MoveType.RequestLanded:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.Elimated:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.OutOfFuel:
                {
                    _allowControl = false;
                    break;
                }
            case MoveType.SyncObject:
                {
                    _allowControl = false;
                    break;
                }
            default:
                {
                    
                    break;
                }
        }
        
        m_CurrentMoveType = m;
    }

    void ChangeLastStage()
    {
        m_LastMoveType = m_CurrentMoveType;
        if (m_FinishDelegate != null)
        {
            m_FinishDelegate(sqID, m_CurrentMoveType);
        }
    }

    /// <summary>
    /// Keeps the firing state on for one second from the last call, and plays the gun sound at the
    /// squad when the sound manager exists.
    /// </summary>
    public void PlaneSquadFiring()
    {

        m_attacking = true;        
        m_FiringTimer = 1f;
        if (SourceManager3.ins != null)
        {
            SourceManager3.ins.PlayOther3DSound("Amb_Machine_gun_fire", transform.position);
        }

    }

    /// <summary>
    /// Applies server HP and the new plane count, and returns how many planes were lost. Weapons
    /// are capped at per-plane × survivors: 4 planes dropping to 3 with 2 each cut 7 weapons to 6.
    /// Planes beyond the survivors are dropped, and a lost plane that was the last on its runway
    /// frees that runway once the list empties. With no planes left, the squad releases its landing
    /// runway if it was landing and becomes Elimated.
    /// </summary>
    public  int SquadChangeHP(int hp , int remainPlanes)
    {
        int difCount = 0;
        SquadInfo.HP = hp;
        m_remainPlanes = remainPlanes;

        if (m_lastPlaneCount != m_remainPlanes)
        {
            difCount = m_lastPlaneCount - m_remainPlanes;

            int lastWeaponCount = GetWeaponCountPerPlane() * m_remainPlanes;
            m_remainWeapons = Mathf.Min(m_remainWeapons, lastWeaponCount);
            SquadInfo.shipPlaneWeaponCount = m_remainWeapons;
            m_lastPlaneCount = m_remainPlanes;
            if (m_RemainChange != null)
            {
                m_RemainChange(sqID, m_remainPlanes, m_remainWeapons);
            }
            if (m_remainWeapons <= 0 && WeaponData != null)
            {
                PerformanceInitialization(PlaneData, WeaponData, SquadInfo.isPlugFuel);
            }

            for (int i = 0; i < m_allplanes.Length; i++)
            {
                if (i >= m_remainPlanes)
                {
                    if (m_allplanes[i].Plane.DropPlane(true))
                    {
                        The_Hanger.RemovePlaneFromAnimationNotReturnToPool(m_allplanes[i], PlaneData);
                        if (CheckLastUseRunwayID(m_allplanes[i].Plane.MemberNum))
                        {
                            if (RunwayLastPlane != null && RunwayLastPlane.Count > m_allplanes[i].UsedRunwayID && RunwayLastPlane[m_allplanes[i].UsedRunwayID] != null && RunwayLastPlane[m_allplanes[i].UsedRunwayID].Count > 0)
                            {
                                RunwayLastPlane[m_allplanes[i].UsedRunwayID].Remove(m_allplanes[i].Plane.MemberNum);
                                if (RunwayLastPlane[m_allplanes[i].UsedRunwayID].Count == 0)
                                {
                                    ResetUsedRunway(m_allplanes[i].UsedRunwayID);
                                }
                            }
                        }
                    }

                }
            }
        }        

        if (m_remainPlanes == 0)
        {
            m_isFlying = false;
            _cmdSend = false;
            m_hasSync = false;
            if (m_CurrentMoveType == MoveType.Landing && SquadInfo.landingRunwayID >= 0)
            {
                shipValue.SquadFinishedLanding(SquadInfo.landingRunwayID);
            }
            ChangeMoveType(MoveType.Elimated);

        }
        
        return difCount;
    }    
    
    public void AntiAirGunOnFlyingSquad()
    {
        // Random burst point: up to 1.5 × max speed ahead, up to (planes / 2 + 1) × 8 to either
        // side, and within 10 vertically. Five planes give ±24 to the side. The point is then kept
        // at least 2 above the waves.
        Vector3 spawnpoint = transform.position + transform.forward * UnityEngine.Random.Range(0, m_MaxSpeed * 1.5f) + transform.right * UnityEngine.Random.Range((m_remainPlanes / 2 + 1) * 8f, (m_remainPlanes / 2 + 1) * -8f) + Vector3.up * UnityEngine.Random.Range(-10f, 10f);
        spawnpoint.y = Mathf.Max(OceanControlSystem.waveHeight + 2, spawnpoint.y);
        Wars_HitParticles burst = HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_airexplosion");
        if (burst != null)
        {
            burst.EmitParticlesWithPos(spawnpoint);
        }
        if (SourceManager3.ins != null)
        {
            SourceManager3.ins.PlayOther3DSound("Antiaircraft_gunfire_Explosion", spawnpoint);
        }
    }

    /// <summary>
    /// Returns 0 when no weapon is carried or the plane has no entry for it.
    /// </summary>
    int GetWeaponCountPerPlane()
    {
        if (WeaponData == null)
        {
            return 0;
        }
        for (int i = 0; i < PlaneData.WeaponPerCount.Length; i++)
        {            
            if (PlaneData.WeaponUsed[i] == WeaponData.PlaneWeaponID)
            {
                return PlaneData.WeaponPerCount[i];
            }
        }
        return 0;
    }

    public void TheatUpate()
    {
    }
}
