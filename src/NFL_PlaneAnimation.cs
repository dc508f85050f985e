/*
 * Drives one squadron plane: flight toward a formation target, propeller spin, machine-gun and
 * weapon visibility, stage animations of moving parts, and a falling sequence after being shot
 * down. Initialization arms the plane and sets _startAnimation, after which each BehaviourUpdate
 * call runs the in-air flight step, eases the propeller, and blends the animated parts for the
 * current PlaneStage by m_progress. SetPlaneStage, ResetPlane and PlaneTakeoff change the stage,
 * reset m_progress and set the target RPM, while TakeoffLandingSpeed and
 * ControlPlaneAnimationProgress set progress from outside. Flight state lives in fields inherited
 * from NFL_PlaneMovement (m_Pos, m_Angle, m_Speed and others), which PlaneLogic and PlaneMovement
 * fill in and UpdatePlaneMovementLogic writes back to the transform. Hidden parts are detached and
 * parked at (0, -1000, 0) instead of being destroyed, so they can be mounted again later.
 */
using UnityEngine;

public class NFL_PlaneAnimation : NFL_PlaneMovement
{
    public NFL_PlaneSetup PlaneElement;
    public NFL_PlaneSquad sq;
    /// <summary>
    /// Trigger sphere of radius 8 added in Awake; Initialization enables it only when a local
    /// player exists and is on a different team from this plane's squad.
    /// </summary>
    public SphereCollider ClickRange;
    public PlaneStage m_currentStage;
    /// <summary>
    /// Emission module of the machine-gun particle system, captured in Initialization; FireMG
    /// switches its enabled flag so the system keeps playing but emits only while firing.
    /// </summary>
    public ParticleSystem.EmissionModule MG_Emition;
    /// <summary>
    /// Scales how much turning slows this plane in PlaneLogic; it is divided by 20, so a value of
    /// -20 with the squad turning at half its maximum rate cuts target speed to half.
    /// </summary>
    public float FormationShiftX = 0.0f;

    public float m_flyingSpeed;

    /// <summary>
    /// Blend factor for the animated part being processed, recomputed for each part in
    /// BehaviourUpdate from m_progress and that part's FixedPos and InverseAnimation settings.
    /// </summary>
    public float use_progress;
    /// <summary>
    /// Stage animation progress from 0 to 1; every stage change resets it to 0, and for most stages
    /// BehaviourUpdate advances it by Time.deltaTime, so a stage animation takes one second.
    /// </summary>
    public float m_progress;

    public int Formation;
    public int MemberNum;
    /// <summary>
    /// Propeller speed as a fraction from 0 to 1; RollPropellor eases it toward m_TargetRPM and
    /// clamps it to that range.
    /// </summary>
    public float m_RPM;
    public float m_TargetRPM;
    Renderer PropellorModel;
    Renderer PropellorBlur;

    public Vector3 m_TargetPos;
    /// <summary>
    /// Copy of m_TargetPos taken at the end of each non-main in-air update; PlaneLogic measures the
    /// distance to this copy and the bearing to it.
    /// </summary>
    public Vector3 m_newPos;
    /// <summary>
    /// Distance rating clamped to 0..1; a value of 1 sends the plane at squad MaxSpeed, and lower
    /// values blend between squad speed and MaxSpeed.
    /// </summary>
    public float m_distanceRated;

    /// <summary>
    /// While true, the in-air update only drives the machine gun and leaves movement to the squad
    /// transform this plane is parented to; DropPlane clears it.
    /// </summary>
    public bool MainPlane = false;
    /// <summary>
    /// While true, PlaneLogic leaves m_TargetSpeed as it is, so speed can be set from outside.
    /// </summary>
    public bool SetSpeed = false;
    /// <summary>
    /// While true, in-air movement and the shot-down checks are skipped entirely; Initialization
    /// clears it.
    /// </summary>
    public bool FixAnimtaion = false;

    //test
    public bool testBool = false;
    public float TargetDis;
    public float testFloat;
    //end

    [SerializeField]
    private bool _startAnimation;
    [SerializeField]
    private bool _droppedWeapon = false;
    [SerializeField]
    private bool _shotDown = false;
    [SerializeField]
    private float _gForce = 0f;

    /// <summary>
    /// Seconds spent falling; after 8 the plane is removed even if it has not reached the water.
    /// </summary>
    private float _disableTimer;

    /// <summary>
    /// Adds a disabled trigger collider and moves the object to the "ShipHitBox" layer, then
    /// registers the plane with NFL_BehaviourUpdateManager.
    /// </summary>
    public void Awake()
    {
        ClickRange = gameObject.AddComponent<SphereCollider>();
        ClickRange.isTrigger = true;
        ClickRange.radius = 8f;
        ClickRange.enabled = false;
        gameObject.layer = LayerMask.NameToLayer("ShipHitBox");
        NFL_BehaviourUpdateManager.RegisterPlaneUpdate(this);
    }

    /// <summary>
    /// Arms a plane for a sortie, and can be called again when a plane is reused. PlaneElement and
    /// sq must be assigned, because both are read without null checks. SetWeapon runs before
    /// PlaneElement.Initialize, and the flags at the end return a reused plane to its flying state.
    /// </summary>
    public void Initialization(bool extraFuel, int weaponID, bool bullet)
    {
        // Done once per instance: the blur mesh is parented under the propeller model, starts
        // hidden, and both renderers are cached for RollPropellor.
        if (PropellorModel == null)
        {
            PlaneElement.PropellorBlur.SetParent(PlaneElement.PropellorModel);
            PlaneElement.PropellorBlur.gameObject.SetActive(false);
            PropellorModel = PlaneElement.PropellorModel.GetComponent<MeshRenderer>();
            PropellorBlur = PlaneElement.PropellorBlur.GetComponent<MeshRenderer>();
        }

        if (PlaneElement.FuelTankObj != null)
        {
            // Keeps the tank out of the Hierarchy window; the check avoids reassigning the flag on
            // every call.
            if (PlaneElement.FuelTankObj.hideFlags != HideFlags.HideInHierarchy)
            {
                PlaneElement.FuelTankObj.hideFlags = HideFlags.HideInHierarchy;
            }

            if (extraFuel)
            {
                PlaneElement.FuelTankObj.transform.SetParent(PlaneElement.FuekTankParent);
                PlaneElement.FuelTankObj.transform.localPosition = PlaneElement.FuekTankPos;
                PlaneElement.FuelTankObj.transform.localEulerAngles = PlaneElement.FuekTankAngle;
                PlaneElement.FuelTankObj.SetActive(true);
            }
            else
            {
                // Without extra fuel the tank is detached, parked at (0, -1000, 0) and
                // deactivated.
                PlaneElement.FuelTankObj.transform.SetParent(null);
                PlaneElement.FuelTankObj.transform.localPosition = new Vector3(0f, -1000f, 0f);
                PlaneElement.FuelTankObj.SetActive(false);
            }
        }
        if (PlaneElement.MachineGun != null)
        {
            // The system is started but its emission is turned off, so no rounds show until FireMG
            // mounts the gun and enables emission; until then the gun is detached and parked.
            PlaneElement.MachineGun.GetComponent<ParticleSystem>().Play();
            MG_Emition = PlaneElement.MachineGun.GetComponent<ParticleSystem>().emission;
            MG_Emition.enabled = false;
            PlaneElement.MachineGun.transform.SetParent(null);
            PlaneElement.MachineGun.transform.localPosition = new Vector3(0f, -1000f, 0f);
            PlaneElement.MachineGun.SetActive(true);
        }

        SetWeapon(bullet, weaponID);
        PlaneElement.Initialize();

        // Only planes of another team than the local player get a clickable range; with no player
        // present the range stays off.
        if (NFLSceneManager.player != null && NFLSceneManager.player.playerTeam != sq.shipValue.playerTeam)
        {
            ClickRange.enabled = true;
        }
        else
        {
            ClickRange.enabled = false;
        }

        SetSpeed = false;
        FixAnimtaion = false;
        _startAnimation = true;
        _shotDown = false;
        _gForce = 0f;
        _disableTimer = 0f;
    }

    /// <summary>
    /// Mounts the weapon group whose WeaponID equals weaponID and hides all others. Example: groups
    /// with IDs 1 and 2 and weaponID 2 mount group 2's Weapon entries on parent[j] at pos[j] and
    /// angle[j], and park group 1's. WeaponObject entries are shown only when bullet is also true.
    /// Any exception, such as a null array or a parent, pos or angle array shorter than Weapon, is
    /// caught and logged with the plane's name, and the changes already made stay.
    /// </summary>
    public void SetWeapon(bool bullet, int weaponID)
    {
        try
        {
            if (PlaneElement.Weapons != null)
            {
                for (int i = 0; i < PlaneElement.Weapons.Length; i++)
                {
                    for (int j = 0; j < PlaneElement.Weapons[i].Weapon.Length; j++)
                    {
                        if (PlaneElement.Weapons[i].Weapon[j].hideFlags != HideFlags.HideInHierarchy)
                        {
                            PlaneElement.Weapons[i].Weapon[j].hideFlags = HideFlags.HideInHierarchy;
                        }

                        if (PlaneElement.Weapons[i].WeaponID == weaponID)
                        {
                            PlaneElement.Weapons[i].Weapon[j].transform.SetParent(PlaneElement.Weapons[i].parent[j]);
                            PlaneElement.Weapons[i].Weapon[j].transform.localPosition = PlaneElement.Weapons[i].pos[j];
                            PlaneElement.Weapons[i].Weapon[j].transform.localEulerAngles = PlaneElement.Weapons[i].angle[j];
                            PlaneElement.Weapons[i].Weapon[j].SetActive(true);
                        }
                        else
                        {
                            PlaneElement.Weapons[i].Weapon[j].transform.SetParent(null);
                            PlaneElement.Weapons[i].Weapon[j].transform.localPosition = new Vector3(0f, -1000f, 0f);
                            PlaneElement.Weapons[i].Weapon[j].SetActive(false);
                        }
                    }

                    for (int j = 0; j < PlaneElement.Weapons[i].WeaponObject.Length; j++)
                    {
                        if (PlaneElement.Weapons[i].WeaponObject[j].hideFlags != HideFlags.HideInHierarchy)
                        {
                            PlaneElement.Weapons[i].WeaponObject[j].hideFlags = HideFlags.HideInHierarchy;
                        }

                        if (PlaneElement.Weapons[i].WeaponID == weaponID && bullet == true)
                        {
                            PlaneElement.Weapons[i].WeaponObject[j].transform.SetParent(PlaneElement.Weapons[i].obj_parent[j]);
                            PlaneElement.Weapons[i].WeaponObject[j].transform.localPosition = PlaneElement.Weapons[i].obj_parentPos[j];
                            PlaneElement.Weapons[i].WeaponObject[j].transform.localEulerAngles = PlaneElement.Weapons[i].obj_parentAngle[j];
                            PlaneElement.Weapons[i].WeaponObject[j].SetActive(true);
                        }
                        else
                        {
                            // After a weapon has been released, non-selected objects are left
                            // alone instead of being parked again.
                            if(_droppedWeapon == false)
                            {
                                PlaneElement.Weapons[i].WeaponObject[j].transform.SetParent(null);
                                PlaneElement.Weapons[i].WeaponObject[j].transform.localPosition = new Vector3(0f, -1000f, 0f);
                                PlaneElement.Weapons[i].WeaponObject[j].SetActive(false);
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            Debug.LogError("飛機武器無法處理 , 飛機物件 : " + PlaneElement.name);
        }
    }

    /// <summary>
    /// Steps m_RPM toward m_TargetRPM by PropellorAccel per second, then clamps it to 0..1; for
    /// example m_RPM 0.5, target 1, accel 2 and a 0.02 s frame give 0.54. The propeller turns m_RPM
    /// * PropellorMaxSpeed degrees per call, so its spin depends on frame rate.
    /// </summary>
    void RollPropellor()
    {
        if (m_TargetRPM != m_RPM)
        {
            m_RPM += Mathf.Sign(m_TargetRPM - m_RPM) * PlaneElement.PropellorAccel * Time.deltaTime;
        }
        m_RPM = Mathf.Clamp01(m_RPM);
        if (m_RPM > 0)
        {
            PlaneElement.PropellorTrans.Rotate(0f, 0f, m_RPM * PlaneElement.PropellorMaxSpeed);
        }

        // At or above PropellorBlurSpeed the solid model is swapped for the blur mesh. The model's
        // enabled flag records which mesh is showing, so the swap happens only when the state
        // actually changes.
        if (m_RPM * PlaneElement.PropellorMaxSpeed >= PlaneElement.PropellorBlurSpeed)
        {
            if (PropellorModel.enabled == true)
            {
                PropellorBlur.enabled = true;
                PropellorModel.enabled = false;
                PropellorBlur.gameObject.SetActive(true);
            }
        }
        else
        {
            if (PropellorModel.enabled == false)
            {
                PropellorBlur.enabled = false;
                PropellorModel.enabled = true;
                PropellorBlur.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mounts or parks the machine gun to match fire. Whether the gun is parented to mgParent
    /// serves as the firing state, so repeated calls with the same value change nothing.
    /// </summary>
    void FireMG(bool fire)
    {
        if (PlaneElement.MachineGun == null)
            return;
        
        if (!fire)
        {
            if (PlaneElement.MachineGun.transform.parent == PlaneElement.mgParent)
            {
                MG_Emition.enabled = false;
                PlaneElement.MachineGun.transform.SetParent(null);
                PlaneElement.MachineGun.transform.localPosition = new Vector3(0f, -1000f, 0f);
            }
        }
        else
        {
            if (PlaneElement.MachineGun.transform.parent != PlaneElement.mgParent)
            {
                PlaneElement.MachineGun.transform.SetParent(PlaneElement.mgParent);
                PlaneElement.MachineGun.transform.localPosition = PlaneElement.mgPos;
                PlaneElement.MachineGun.transform.localEulerAngles = PlaneElement.mgAngle;
                MG_Emition.enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets the heading, height and speed targets for PlaneMovement. The heading aims 3 units ahead
    /// of the target along the squad's forward direction.
    /// </summary>
    void PlaneLogic()
    {
        GetTargetPos();

        m_TargetAngle = GetTargetDirection(m_Pos, m_TargetPos + sq.transform.forward * 3f);
        m_TargetHeight = m_TargetPos.y;
        
        if (!SetSpeed)
        {
            m_distanceRated = Mathf.Clamp01(DistanceRate(m_newPos, m_Pos, 5f ,1f));
            if (m_distanceRated < 1f)
            {
                // When the target lies more than 90 degrees off the current heading, the rating is
                // negated so the plane slows down instead of speeding up. Example: squad speed 20,
                // MaxSpeed 30, rating 0.5 gives 25 ahead and 15 behind.
                if (Mathf.Abs(Mathf.DeltaAngle(m_Angle.y, GetTargetDirection(m_Pos, m_newPos))) > 90f)
                {
                    m_TargetSpeed = (-1f * m_distanceRated) * (sq.MaxSpeed - sq.FlyingSquadSpeed) + sq.FlyingSquadSpeed;
                    testBool = true;
                }
                else
                {
                    m_TargetSpeed = m_distanceRated * (sq.MaxSpeed - sq.FlyingSquadSpeed) + sq.FlyingSquadSpeed;
                    testBool = false;
                }
                // Min(...,0) means turning can only reduce speed, and only when the turn rate and
                // FormationShiftX have opposite signs; Clamp01 keeps the factor between 0 and 1.
                m_TargetSpeed *= Mathf.Clamp01(1f + Mathf.Min(sq.TrueAngular / sq.MaxAngular * (FormationShiftX / 20f), 0f));
            }
            else
            {
                m_TargetSpeed = sq.MaxSpeed;
            }
        }
    }

    /// <summary>
    /// Advances the plane one frame from its transform into m_Pos and m_Angle; the caller writes
    /// them back. Yaw, speed, height, roll and pitch each step toward their targets at a bounded
    /// rate, and roll and pitch are then taken from the turn and climb that result.
    /// </summary>
    void PlaneMovement()
    {
        angleDiff = Mathf.DeltaAngle(m_TargetAngle, transform.eulerAngles.y);
        if (Mathf.Abs(angleDiff) > 0.003f)
        {
            m_TargetRotSpeed = sq.MaxAngular;
            // When the turn direction flips, rotation speed restarts from 0 so the plane does not
            // carry its old turn rate into the opposite turn.
            if (m_lastRotSign != Mathf.Sign(angleDiff))
            {
                m_RotSpeed = 0;
                m_lastRotSign = Mathf.Sign(angleDiff);
            }
        }
        else
        {
            m_TargetRotSpeed = 0;
        }
        
        if (m_RotSpeed != m_TargetRotSpeed)
        {
            if (m_TargetRotSpeed - m_RotSpeed > 0)
            {
                m_RotSpeed += Mathf.Sign(m_TargetRotSpeed - m_RotSpeed) * sq.AngularAcc * Time.deltaTime;
                if (m_RotSpeed > m_TargetRotSpeed)
                {
                    m_RotSpeed = m_TargetRotSpeed;
                }
            }
            else
            {
                m_RotSpeed += Mathf.Sign(m_TargetRotSpeed - m_RotSpeed) * sq.AngularAcc * Time.deltaTime;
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
                m_Speed += Mathf.Sign(m_TargetSpeed - m_Speed) * sq.Acceleration * Time.deltaTime;
                if (m_Speed > m_TargetSpeed)
                {
                    m_Speed = m_TargetSpeed;
                }
            }
            else
            {
                m_Speed += Mathf.Sign(m_TargetSpeed - m_Speed) * sq.Acceleration * Time.deltaTime;
                if (m_Speed < m_TargetSpeed)
                {
                    m_Speed = m_TargetSpeed;
                }
            }
            // The ramp can approach a target above MaxSpeed, so speed is capped here as well as by
            // the clamp further down.
            if (m_Speed > sq.MaxSpeed)
            {
                m_Speed = sq.MaxSpeed;
            }
        }
        
        m_Pos = transform.position;
        m_Dir = transform.forward;
        m_Angle.x = transform.eulerAngles.x;
        m_Angle.y = transform.eulerAngles.y;
        m_Angle.z = transform.eulerAngles.z;
        // Euler x and z come back in 0..360; they are shifted to -180..180 so the roll and pitch
        // comparisons below work across zero.
        if (m_Angle.z > 180)
        {
            m_Angle.z -= 360;
        }
        if (m_Angle.x > 180)
        {
            m_Angle.x -= 360;
        }
        // The position is saved before the climb and fall are applied, so the pitch calculation
        // sees this frame's vertical change.
        m_lastPos = m_Pos;

        if (m_Pos.y != m_TargetHeight)
        {
            if (m_TargetHeight - m_Pos.y > 0)
            {
                // Climb rate scales with speed: ClimbRate 10 at half of MaxSpeed gives 5 units per
                // second.
                m_Pos.y += Mathf.Sign(m_TargetHeight - m_Pos.y) * sq.ClimbRate * (m_Speed / sq.MaxSpeed) * Time.deltaTime;
                if (m_Pos.y > m_TargetHeight)
                {
                    m_Pos.y = m_TargetHeight;
                }
            }
            else
            {
                m_Pos.y += Mathf.Sign(m_TargetHeight - m_Pos.y) * sq.ClimbRate * (m_Speed / sq.MaxSpeed) * Time.deltaTime;
                if (m_Pos.y < m_TargetHeight) 
                {
                    m_Pos.y = m_TargetHeight;
                }
            }
        }

        if (_shotDown)
        {
            _gForce += 9.81f * Time.deltaTime;
            // The fall is added after the climb step, so a shot-down plane sinks faster than it
            // can climb back toward m_TargetHeight.
            m_Pos.y -= _gForce * Time.deltaTime;
        }

        m_Angle.y = Mathf.MoveTowardsAngle(m_Angle.y, m_TargetAngle, m_RotSpeed * Time.deltaTime);

        // Signed yaw change of this frame in degrees per second, used for bank and for the turn
        // speed limit.
        m_TrueAngular = Mathf.DeltaAngle(m_Angle.y, transform.eulerAngles.y) / Time.deltaTime;

        // Target bank is proportional to turn rate: turning at MaxAngular gives 50 degrees, and
        // roll eases toward it at 50 degrees per second.
        m_SmoothZ = 50f * m_TrueAngular / sq.MaxAngular;

        if (m_Angle.z != m_SmoothZ)
        {
            if (m_Angle.z > m_SmoothZ)
            {
                m_Angle.z -= 50f * Time.deltaTime;
                if (m_Angle.z < m_SmoothZ)
                {
                    m_Angle.z = m_SmoothZ;
                }
            }
            else
            {
                m_Angle.z += 50f * Time.deltaTime;
                if (m_Angle.z > m_SmoothZ) 
                {
                    m_Angle.z = m_SmoothZ;
                }
            }
        }

        // Turning lowers the speed ceiling: MaxSpeed 30, AngularResist 5 and a turn at MaxAngular
        // cap speed at 25.
        m_Speed = Mathf.Clamp(m_Speed, 0f, sq.MaxSpeed - sq.AngularResist * Mathf.Abs(m_TrueAngular) / sq.MaxAngular);

        m_Dir.y = 0f;

        // Pitch is taken from the vertical share of this frame's travel: a rise of 0.1 at speed 10
        // over 0.02 s gives asin(0.5), or 30 degrees, which is negated to -30, and in Unity a
        // negative x rotation raises the nose.
        m_SmoothX = Mathf.Asin(Mathf.Clamp((m_Pos.y - m_lastPos.y) / (m_Speed * Time.deltaTime), -1f, 1f)) * Mathf.Rad2Deg * -1f;
        if (m_Angle.x != m_SmoothX)
        {
            if (m_Angle.x > m_SmoothX)
            {
                m_Angle.x -= 50f * Time.deltaTime;
                if (m_Angle.x < m_SmoothX)
                {
                    m_Angle.x = m_SmoothX;
                }
            }
            else
            {
                m_Angle.x += 50f * Time.deltaTime;
                if (m_Angle.x > m_SmoothX)
                {
                    m_Angle.x = m_SmoothX;
                }
            }
        }
        // Only the horizontal part of speed moves the plane along its flattened forward direction;
        // height was already changed above.
        m_HorizonSpeed = m_Speed * Mathf.Cos(m_Angle.x * Mathf.Deg2Rad);
        m_Pos = m_Pos + m_Dir.normalized * m_HorizonSpeed * Time.deltaTime;
    }

    /// <summary>
    /// In-air step, run only in the InTheAir stage with a squad assigned. The machine gun is driven
    /// before the MainPlane return, so the main plane still fires while its motion comes from the
    /// squad transform.
    /// </summary>
    public void UpdatePlaneMovementLogic()
    {
        if(m_currentStage != PlaneStage.InTheAir )
        {
            return;
        }

        if(sq == null)
        {
            return;
        }

        FireMG(sq.FiringMG);

        if (MainPlane)
        {
            return;
        }
        
        if (!FixAnimtaion)
        {
            // A shot-down plane skips PlaneLogic, which keeps the heading and speed targets it
            // last had while gravity pulls it down.
            if (!_shotDown)
            {
                PlaneLogic();
            }
            
            PlaneMovement();

            transform.eulerAngles = m_Angle;
            transform.position = m_Pos;

            if (_shotDown)
            {
                // The fall ends either after 8 seconds or when the plane drops below the ocean
                // wave height. Both paths place and activate the HitWater effect and deactivate
                // the plane, but only the water path calls Play.
                _disableTimer += Time.deltaTime;
                if(_disableTimer >= 8f)
                {
                    PlaneElement.HitWater.transform.position = transform.position;
                    PlaneElement.HitWater.gameObject.SetActive(true);
                    gameObject.SetActive(false);

                    
                }
                else if(transform.position.y < OceanControlSystem.waveHeight)
                {
                    PlaneElement.HitWater.transform.position = transform.position;
                    PlaneElement.HitWater.gameObject.SetActive(true);
                    PlaneElement.HitWater.Play();
                    gameObject.SetActive(false);
                    
                }
                
            }
            
        }
        

        m_newPos = m_TargetPos;
    }

    /// <summary>
    /// Frame entry point. Every timer advances by Time.deltaTime, so calling it more than once per
    /// frame speeds up movement and animations. After the flight step and the propeller, each stage
    /// blends its AnimatedParts by m_progress.
    /// </summary>
    public void BehaviourUpdate()
    {
        if (!_startAnimation)
            return;

        if (PlaneElement == null)
            return;

        UpdatePlaneMovementLogic();

        RollPropellor();
        

        if (m_currentStage == PlaneStage.Folded)
        {
            if (m_progress < 1f)
            {
                m_progress += Time.deltaTime;
            }
            if(m_progress > 1f)
            {
                m_progress = 1f;
            }

            if (m_progress <= 1f)
            {
                // PlaneStages is indexed by the PlaneStage value, and AnimateData[i] is paired
                // with AnimatedParts[i], so AnimatedParts needs at least as many entries as the
                // stage's AnimateData.
                if (PlaneElement.PlaneStages[(int)PlaneStage.Folded].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.Folded].AnimateData.Length; i++)
                    {
                        // FixedPos holds a part at its start pose (InverseAnimation) or end pose;
                        // otherwise it follows m_progress, reversed when InverseAnimation is set.
                        if(PlaneElement.PlaneStages[(int)PlaneStage.Folded].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Folded].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress =  PlaneElement.PlaneStages[(int)PlaneStage.Folded].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }

                        if(PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if(PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
                

            }
        }
        else if (m_currentStage == PlaneStage.Prepare)
        {
            if (m_progress < 1f)
            {
                m_progress += Time.deltaTime;
            }
            if (m_progress > 1f)
            {
                m_progress = 1f;
            }
            if (m_progress <= 1f)
            {
                if (PlaneElement.PlaneStages[(int)PlaneStage.Prepare].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.Prepare].AnimateData.Length; i++)
                    {
                        

                        if (PlaneElement.PlaneStages[(int)PlaneStage.Prepare].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Prepare].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Prepare].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }
                        
                        if (PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if (PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
            }
        }
        else if(m_currentStage == PlaneStage.InTheAir)
        {
            if (m_progress < 1f)
            {
                m_progress += Time.deltaTime;
            }
            if (m_progress > 1f)
            {
                m_progress = 1f;
            }

            if (m_progress <= 1f)
            {
                if (PlaneElement.PlaneStages[(int)PlaneStage.InTheAir].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.InTheAir].AnimateData.Length; i++)
                    {
                        if (PlaneElement.PlaneStages[(int)PlaneStage.InTheAir].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.InTheAir].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.InTheAir].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }

                        if (PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if (PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
            }
        }
        else if (m_currentStage == PlaneStage.Landing)
        {
            if (m_progress < 1f)
            {
                m_progress += Time.deltaTime;
            }
            if (m_progress > 1f)
            {
                m_progress = 1f;
            }

            if (m_progress <= 1f)
            {
                if (PlaneElement.PlaneStages[(int)PlaneStage.Landing].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.Landing].AnimateData.Length; i++)
                    {
                        if (PlaneElement.PlaneStages[(int)PlaneStage.Landing].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Landing].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Landing].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }

                        if (PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if (PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
            }
        }
        else if(m_currentStage == PlaneStage.Takeoff)
        {
            // Takeoff does not advance m_progress on its own; it moves only through
            // TakeoffLandingSpeed or ControlPlaneAnimationProgress.
            if (m_progress <= 1f)
            {
                if (PlaneElement.PlaneStages[(int)PlaneStage.Takeoff].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.Takeoff].AnimateData.Length; i++)
                    {
                        if (PlaneElement.PlaneStages[(int)PlaneStage.Takeoff].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Takeoff].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.Takeoff].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }

                        if (PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if (PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
            }
        }else if (m_currentStage == PlaneStage.SetFold)
        {
            if (m_progress < 1f)
            {
                m_progress += Time.deltaTime;
            }
            if (m_progress > 1f)
            {
                m_progress = 1f;
            }
            if (m_progress <= 1f)
            {
                if (PlaneElement.PlaneStages[(int)PlaneStage.SetFold].AnimateData != null)
                {
                    for (int i = 0; i < PlaneElement.PlaneStages[(int)PlaneStage.SetFold].AnimateData.Length; i++)
                    {
                        

                        if (PlaneElement.PlaneStages[(int)PlaneStage.SetFold].AnimateData[i].FixedPos)
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.SetFold].AnimateData[i].InverseAnimation ? 0f : 1f;
                        }
                        else
                        {
                            use_progress = PlaneElement.PlaneStages[(int)PlaneStage.SetFold].AnimateData[i].InverseAnimation ? (1f - m_progress) : m_progress;
                        }

                        if (PlaneElement.AnimatedParts[i].MovePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(PlaneElement.AnimatedParts[i].StartPostion, PlaneElement.AnimatedParts[i].EndPostion, use_progress);
                        }
                        if (PlaneElement.AnimatedParts[i].RotatePart)
                        {
                            PlaneElement.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(PlaneElement.AnimatedParts[i].StartRot, PlaneElement.AnimatedParts[i].EndRot, use_progress);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the plane back to the folded stage from the start of its animation; m_RPM itself is
    /// left, so the propeller spins down through RollPropellor.
    /// </summary>
    public void ResetPlane()
    {
        m_currentStage = PlaneStage.Folded;
        m_progress = 0f;
        m_TargetRPM = 0f;
    }

    /// <summary>
    /// Changes stage, restarts its animation and sets the propeller target: 0 for Folded, 0.5 for
    /// Prepare and SetFold, 1 for Takeoff and Landing. InTheAir keeps the current target, and
    /// PlaneTakeoff is the path that sets it to 1.
    /// </summary>
    public void SetPlaneStage(PlaneStage stage)
    {
        m_currentStage = stage;
        m_progress = 0f;
        if (m_currentStage == PlaneStage.Folded)
        {
            m_TargetRPM = 0f;
        }
        else if (m_currentStage == PlaneStage.Prepare)
        {
            m_TargetRPM = 0.5f;
        }
        else if (m_currentStage == PlaneStage.Takeoff)
        {
            m_TargetRPM = 1f;
        }
        else if (m_currentStage == PlaneStage.Landing)
        {
            m_TargetRPM = 1f;
        }
        else if (m_currentStage == PlaneStage.SetFold)
        {
            m_TargetRPM = 0.5f;
        }
    }

    /// <summary>
    /// Switches the plane into flight once; further calls while in the air return at once. The
    /// plane is detached, keeping its world pose, before its position and heading are reported to
    /// the squad, and only the main plane is then parented to the squad transform.
    /// </summary>
    public void PlaneTakeoff(float speed, bool setRunway)
    {
        if (m_currentStage == PlaneStage.InTheAir)
            return;

        transform.SetParent(null);
        m_currentStage = PlaneStage.InTheAir;
        m_progress = 0f;
        m_TargetRPM = 1f;
        m_Speed = speed;

        sq.SquadPlaneHasTakeoff(MemberNum, transform.position, transform.eulerAngles, speed, setRunway);

        if (MainPlane)
        {
            transform.SetParent(sq.transform);
        }
    }

    /// <summary>
    /// Maps ground speed to animation progress during Takeoff or Landing: with FlyingStageSpeed
    /// 110, a speed of 5 gives 0.5 and 10 or more gives 1. Landing also advances progress by time
    /// in BehaviourUpdate.
    /// </summary>
    public void TakeoffLandingSpeed(float speed)
    {
        if (m_currentStage != PlaneStage.Takeoff && m_currentStage != PlaneStage.Landing)
            return;

        m_progress = Mathf.Clamp01(speed / (PlaneElement.FlyingStageSpeed / 11f));
    }

    /// <summary>
    /// Sets progress directly in any stage, clamped to 0..1.
    /// </summary>
    public void ControlPlaneAnimationProgress(float t)
    {
        m_progress = Mathf.Clamp01(t);
    }
        
    Vector3 useLerpV3;
    /// <summary>
    /// Blends each Euler axis along the shortest arc: 350 to 10 at 0.5 gives 360, which is the same
    /// angle as 0, not 180. The result is returned as a Vector3 value, so callers get a copy of the
    /// shared buffer.
    /// </summary>
    Vector3 LerpAngleDirection(Vector3 from, Vector3 to, float t)
    {
        useLerpV3.x = Mathf.LerpAngle(from.x, to.x, t);
        useLerpV3.y = Mathf.LerpAngle(from.y, to.y, t);
        useLerpV3.z = Mathf.LerpAngle(from.z, to.z, t);
        return useLerpV3;
    }

    void GetTargetPos()
    {
        if (sq == null)
            return;

        if (m_currentStage != PlaneStage.InTheAir)
        {
            return;
        }
    }

    /// <summary>
    /// True only while the plane is in the InTheAir stage.
    /// </summary>
    public bool CheckInTheAirStage()
    {
        if (m_currentStage != PlaneStage.InTheAir)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks up the first group with a matching WeaponID and returns its stored root position and
    /// rotation for object id. The id is checked against the WeaponObject length, so obj_rootPos
    /// and obj_rootRot need at least that many entries. On any failure both outputs are
    /// Vector3.zero and an error is logged.
    /// </summary>
    public void GetWeaponObjectPosDir(int weaponID, int id , out Vector3 pos , out Vector3 dir)
    {
        if (PlaneElement == null)
        {
            Debug.LogError("PlaneElement不存在 , 但是GetWeaponCount被呼叫");
            pos = dir = Vector3.zero ;
            return ;
        }

        if (PlaneElement.Weapons == null)
        {
            Debug.LogError("PlaneElement.Weapons不存在 , 但是GetWeaponCount被呼叫");
            pos = dir = Vector3.zero ;
            return ;
        }

        for (int i = 0; i < PlaneElement.Weapons.Length; i++)
        {
            if (PlaneElement.Weapons[i].WeaponID == weaponID)
            {
            if (PlaneElement.Weapons[i].WeaponObject != null && id < PlaneElement.Weapons[i].WeaponObject.Length && id >= 0)
            {
                pos = PlaneElement.Weapons[i].obj_rootPos[id];
                dir = PlaneElement.Weapons[i].obj_rootRot[id];
                return;
            }
            else
            {
                Debug.LogError("數據異常 , 但是GetWeaponCount被呼叫");
                pos = dir = Vector3.zero ;
                return;
            }
            }
        }
        Debug.LogError("找不到數據 , 但是GetWeaponCount被呼叫");
        pos = dir = Vector3.zero;
        return;
    }

    /// <summary>
    /// Records that the weapon has been released, which stops SetWeapon from parking weapon
    /// objects; ignored once the plane has been shot down.
    /// </summary>
    public void ShootPlaneWeapon()
    {
        if (_shotDown)
            return;

        _droppedWeapon = true;
    }

    /// <summary>
    /// Same lookup as GetWeaponObjectPosDir, but returns the NFL_bullet component of weapon object
    /// id, or null with a logged error.
    /// </summary>
    public NFL_bullet GetWeaponObject(int weaponID, int id)
    {
        if (PlaneElement == null)
        {
            Debug.LogError("PlaneElement不存在 , 但是GetWeaponObject被呼叫");
            return null;
        }

        if (PlaneElement.Weapons == null)
        {
            Debug.LogError("PlaneElement.Weapons不存在 , 但是GetWeaponObject被呼叫");
            return null;
        }

        for (int i = 0; i < PlaneElement.Weapons.Length; i++)
        {
            if (PlaneElement.Weapons[i].WeaponID == weaponID)
            {
            if (PlaneElement.Weapons[i].WeaponObject != null && id < PlaneElement.Weapons[i].WeaponObject.Length && id >= 0)
            {
                return PlaneElement.Weapons[i].WeaponObject[id].GetComponent<NFL_bullet>();
            }
            else
            {
                Debug.LogError("數據異常 , 但是GetWeaponObject被呼叫");
                return null ;
            }
            }
        }
        Debug.LogError("找不到數據 , 但是GetWeaponObject被呼叫");
        return null;
    }

    /// <summary>
    /// Takes the plane out of play: the flags are cleared so BehaviourUpdate stops, the plane is
    /// parked at (0, -1000, 0), and the squad drops this member; sq must be assigned.
    /// </summary>
    public void SquadPlaneReturnToHanger()
    {
        _droppedWeapon = false;
        _startAnimation = false;
        transform.SetParent(null);
        transform.position = new Vector3(0f, -1000f, 0f);
        sq.RemovedSquadPlane(MemberNum);
    }

    /// <summary>
    /// Starts the fall and returns false if the plane was already down. The main plane is detached
    /// and given squad MaxSpeed because until now the squad transform carried it. The fall itself
    /// runs only while the stage is InTheAir. Without burn the plane just falls; with burn it
    /// either explodes and vanishes at once or carries an attached fire effect down.
    /// </summary>
    public bool DropPlane(bool burn)
    {
        if (_shotDown)
        {
            return false;
        }
        m_TargetRPM = 0f;
        _shotDown = true;

        if (MainPlane)
        {
            transform.SetParent(null);
            MainPlane = false;
            m_Speed = sq.MaxSpeed;
        }

        if (burn)
        {
            //1/4
            if (UnityEngine.Random.value > 0.75f)
            {
                PlaneElement.Explosion.transform.position = transform.position;
                PlaneElement.Explosion.gameObject.SetActive(true);
                PlaneElement.Explosion.Play();
                gameObject.SetActive(false);
            }
            else
            {
                PlaneElement.OnFire.transform.SetParent(transform);
                PlaneElement.OnFire.transform.localPosition = PlaneElement.firePos;
                PlaneElement.OnFire.gameObject.SetActive(true);
                PlaneElement.OnFire.Play();
            }
        }
        return true;
    }

    /// <summary>
    /// The order matters: values are cast to int to index PlaneElement.PlaneStages, so that array
    /// must follow this order.
    /// </summary>
    public enum PlaneStage
    {
        Folded,
        Prepare,
        Takeoff,
        Landing,
        InTheAir,
        SetFold,
    }
}
