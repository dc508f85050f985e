/*
 * Animates the planes of a carrier through its deck and hangar, with every position, path and
 * speed read from the attached NFL_HangerSetup. Callers add a plane record to one of four lists:
 * hangar exit (SetPlaneToAnimation), launch (PlaneTakeoffNow) or landing (SetLandingAnimation).
 * Update then advances each list once per frame. A plane leaving a hangar moves from its hangar's
 * queue to the waiting-position queue. Path steps that use a lift, elevator or similar device
 * reserve and ride a TransmissionObject, which is a small state machine keyed by the plane's
 * passenger ID. Records leave the lists when their sequence ends or when a caller removes them,
 * and removed records go to a pool for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class NFL_HangerAnimation : MonoBehaviour
{
    public Wars_ShipLocalValue shipValue;
    public NFL_HangerSetup Hanger;
    /// <summary>
    /// Picks which CarrierStages entry drives the deck parts. Update sets it to Working while any
    /// runway is busy and back to idle otherwise.
    /// </summary>
    public CarrierStage CurrentStage;
    public TransmissionObject[] Trans;
    private float[] HangerProgress;

    private int[] HangerPlans;

    public bool[] Takeoff;

    public enum CarrierStage { idle = 0, Working = 1 }

    /// <summary>
    /// Blend factor from 0 to 1 between the deck parts' start and end poses for the current stage.
    /// It resets to 0 on each stage change and starts at 1, so nothing moves before the first
    /// change.
    /// </summary>
    float m_stageProgress = 1;
    private static int g_passengerID_Allocator = 0;
    /// <summary>
    /// Each read returns the current value and then increments it, so successive new records get
    /// IDs 0, 1, 2 and so on. TransmissionObject.Next and QuitWork compare against these IDs, so
    /// two live records must not share one.
    /// </summary>
    public static int GlobalPassengerID_Allocator { get { return g_passengerID_Allocator++; } }
    /// <summary>
    /// Starts the shared counter again at 0. IDs already handed out stay on their records, so
    /// calling this while planes are still animating can give a new record an ID that is already in
    /// use.
    /// </summary>
    public static void ResetGlobalPassengerID()
    {
        g_passengerID_Allocator = 0;
    }


    /// <summary>
    /// Per-plane animation state. Which list the record sits in picks the sequence it follows. step
    /// is the index along the current path, and InternalStep is the sub-phase within that path
    /// entry. CurrentPosition and CurrentAngle are usually local to the carrier, but
    /// CurrentPosition is in world space during landing step 0.
    /// </summary>
    [System.Serializable]
    public class HangerPlaneAnimate
    {
        public NFL_PlaneAnimation Plane;
        public bool isReady = false;
        public bool isFinished = false;
        public int Count;
        public int Order;
        public int UsedHangerID;
        public int UsedRunwayID;
        public int WaitingPosID;
        public int TakeoffPosID;
        public int step;
        public float progress;
        public float TakeoffDelay;
        public float AdditionalTakeoffTime;
        public bool TakeoffPath;
        public Vector3 CurrentPosition;
        public Vector3 CurrentAngle;
        /// <summary>
        /// Stays fixed for the life of the record, including after it returns to the pool, because
        /// the ID is set only in the constructor. The value -1 is used by TransmissionObject to
        /// mean that no passenger holds the device.
        /// </summary>
        public int PassengerID = -1;
        /// <summary>
        /// Sub-phase within one path entry. RunPathAnimation uses 1 to 5 (reserve next device, face
        /// heading, translate, rotate, hand over), and the launch and landing code reuse it for
        /// their own phases.
        /// </summary>
        public int InternalStep = 1;
        public Vector3 LastPosition;
        public Vector3 LastDirection;
        public Vector3 HeadingForward;
        /// <summary>
        /// Seconds since the last sub-phase change. Movement waits until this reaches 0.1, which
        /// puts a short pause between phases.
        /// </summary>
        public float intervalTimer = 100;
        /// <summary>
        /// During launch, TakeOffAcc and TakeOffSpeed are the acceleration and speed along the run.
        /// Landing reuses both for deceleration, and can set TakeOffAcc negative.
        /// </summary>
        public float TakeOffAcc;
        public float TakeOffSpeed;

        public HangerPlaneAnimate(int passengerID)
        {
            PassengerID = passengerID;
            LastPosition.y = 0;
            LastDirection = Vector3.zero;
            InternalStep = 1;
        }

        /// <summary>
        /// Clears all progress flags and resets step to 0. Callers set step afterwards when a
        /// sequence needs a different starting index.
        /// </summary>
        public void ResetStatus()
        {
            isReady = false;
            isFinished = false;
            TakeoffPath = false;
            progress = 0;
            intervalTimer = 0;
            InternalStep = 1;
            step = 0;
        }
        /// <summary>
        /// Same reset as ResetStatus, except that step is kept so the record can resume from its
        /// current path index.
        /// </summary>
        public void ResetStatusForTakeoff()
        {
            isReady = false;
            isFinished = false;
            TakeoffPath = false;
            progress = 0;
            intervalTimer = 0f;
            InternalStep = 1;
        }
    }

    /// <summary>
    /// A movable deck device, such as a lift, that carries one plane at a time between two poses.
    /// Progress runs from 0 to 1 and interpolates position and/or Euler rotation. Client protocol:
    /// AssignWork reserves the device and moves it to StartProgress, giving WaitForClientIn. The
    /// first Next sends it to EndProgress, giving WaitForClientOut. The second Next releases it and
    /// resets it to OriginalProgress. QuitWork releases it from any stage.
    /// </summary>
    [System.Serializable]
    public class TransmissionObject
    {
        public GameObject TransObj;
        public Vector3 StartPos;
        public Vector3 EndPos;
        public Vector3 StartRot;
        public Vector3 EndRot;
        public bool Move;
        public bool Rot;
        public float OriginalProgress;
        public bool Using;
        public float Progress;
        public float StartProgress;
        public float EndProgress;
        /// <summary>
        /// Progress at the last applied pose. MoveTransObj skips the transform write when the
        /// progress has not changed.
        /// </summary>
        float _lastProgress;
        public TransmissionStage Stage;
        public float Speed = 1f;
        public int PassengerID = -1;

        /// <summary>
        /// Idle and Reseting hold no passenger. PreparingService, WaitForClientIn, GoToDestination
        /// and WaitForClientOut are entered only while Using is set by AssignWork.
        /// </summary>
        public enum TransmissionStage
        {
            Idle = 0,
            PreparingService = 1,
            WaitForClientIn = 2,
            GoToDestination = 3,
            WaitForClientOut = 4,
            Reseting = 5
        }

        public TransmissionObject(GameObject transObj, Vector3 startPos, Vector3 endPos, Vector3 startRot, Vector3 endRot, bool move, bool rot, float originalProgress, float speed)
        {
            TransObj = transObj;
            StartPos = startPos;
            EndPos = endPos;
            StartRot = startRot;
            EndRot = endRot;
            Move = move;
            Rot = rot;
            OriginalProgress = originalProgress;
            Speed = speed;
            // Starting in Reseting makes the first MoveTransObj drive Progress to
            // OriginalProgress, after which the device settles to Idle.
            Stage = TransmissionStage.Reseting;
        }

        /// <summary>
        /// Called once per frame by the carrier's Update. The stage picks a target, and Progress
        /// moves toward it at Speed units per second using Mathf.MoveTowards, which returns the
        /// target exactly on arrival, so the equality checks fire. Example: Speed 1 at 60 fps moves
        /// 1/60 per frame, so a 0 to 1 trip takes about one second. The wait stages change nothing,
        /// so only the pose update below runs for them.
        /// </summary>
        public void MoveTransObj()
        {
            switch (Stage)
            {
                default:
                    break;
                case TransmissionStage.PreparingService:
                    Progress = Mathf.MoveTowards(Progress, StartProgress, Speed * Time.deltaTime);
                    if (Progress == StartProgress)
                    {
                        Stage = TransmissionStage.WaitForClientIn;
                    }
                    break;
                case TransmissionStage.GoToDestination:
                    Progress = Mathf.MoveTowards(Progress, EndProgress, Speed * Time.deltaTime);
                    if (Progress == EndProgress)
                    {
                        Stage = TransmissionStage.WaitForClientOut;
                    }
                    break;
                case TransmissionStage.Reseting:
                    Progress = Mathf.MoveTowards(Progress, OriginalProgress, Speed * Time.deltaTime);
                    if (Progress == OriginalProgress)
                    {
                        Stage = TransmissionStage.Idle;
                    }
                    break;
            }
            if (Progress == _lastProgress)
            {
                return;
            }
            if (Move)
            {
                TransObj.transform.localPosition = Vector3.Lerp(StartPos, EndPos, Progress);
            }
            if (Rot)
            {
                TransObj.transform.localEulerAngles = LerpAngleDirection(StartRot, EndRot, Progress);
            }
            _lastProgress = Progress;
        }

        /// <summary>
        /// Advances the device only for its current passenger; calls with any other ID are ignored.
        /// From WaitForClientIn it starts carrying. From WaitForClientOut it releases the passenger
        /// and starts resetting. In any other stage the call does nothing, so an early call is lost
        /// rather than queued.
        /// </summary>
        public void Next(int id)
        {
            if (PassengerID != id)
            {
                return;
            }
            if (Stage == TransmissionStage.WaitForClientIn)
            {
                Stage = TransmissionStage.GoToDestination;
            }
            else if (Stage == TransmissionStage.WaitForClientOut)
            {
                PassengerID = -1;
                Stage = TransmissionStage.Reseting;
                Using = false;
            }
        }

        public bool CanGetIn()
        {
            return Stage == TransmissionStage.WaitForClientIn;
        }

        public bool CanGetOut()
        {
            return Stage == TransmissionStage.WaitForClientOut;
        }

        /// <summary>
        /// Returns false while another passenger holds the device. Callers retry every frame until
        /// it returns true. startProgress and endProgress are the progress values to pick up at and
        /// to drop off at.
        /// </summary>
        public bool AssignWork(float startProgress, float endProgress, int id)
        {
            if (Using)
            {
                return false;
            }
            PassengerID = id;
            Using = true;
            StartProgress = startProgress;
            EndProgress = endProgress;
            Stage = TransmissionStage.PreparingService;
            return true;
        }

        /// <summary>
        /// Releases the device only if id is its current passenger, whatever the stage. The device
        /// then drifts back to OriginalProgress through Reseting. This is what removal paths call
        /// so that a dropped plane does not keep a device held.
        /// </summary>
        public void QuitWork(int id)
        {
            if (PassengerID != id)
            {
                return;
            }
            PassengerID = -1;
            Stage = TransmissionStage.Reseting;
            Using = false;
        }
    }

    /// <summary>
    /// One exit queue per hangar, indexed like HangerData. Update animates only the first record of
    /// each queue, so planes leave a given hangar one at a time while different hangars run in
    /// parallel.
    /// </summary>
    [SerializeField]
    List<List<HangerPlaneAnimate>> m_getPlaneQueue = new List<List<HangerPlaneAnimate>>(0); //依機庫分的取出隊列
    /// <summary>
    /// Filled with empty lists in Awake; no shown method adds records to it.
    /// </summary>
    List<HangerPlaneAnimate> m_WaitingAnimationFinishedList = new List<HangerPlaneAnimate>(0); //遊戲上的所有等待飛機們的動畫資訊
    /// <summary>
    /// Planes launching, each counting down its own TakeoffDelay first. PlaneTakeOffNow removes a
    /// record as soon as its plane has been launched.
    /// </summary>
    [SerializeField]
    public List<HangerPlaneAnimate> m_TakeOffList = new List<HangerPlaneAnimate>(0); //等待離開機庫的飛機隊列
    /// <summary>
    /// Planes that have left the hangar path and are walking the WaitingPos entries.
    /// PlayMovePlaneToWaitPos removes a record once its plane stands at its waiting spot.
    /// </summary>
    [SerializeField]
    List<HangerPlaneAnimate> m_waitingPosQueue = new List<HangerPlaneAnimate>(0); //進港飛機隊列(從機庫在船艦行駛中進入等待位中的隊列)
    /// <summary>
    /// Records handed back by RemovePlaneFromAnimation. GetHangerPlane takes from the front, so
    /// passenger IDs are reused along with the records.
    /// </summary>
    [SerializeField]
    List<HangerPlaneAnimate> m_animationPool = new List<HangerPlaneAnimate>(0); //機庫使用的飛機動畫物件池
    /// <summary>
    /// For each hangar, holds the GetPlanesPathData indices of the first entry that uses each
    /// distinct transmission device, as built in Awake.
    /// </summary>
    [SerializeField]
    List<List<int>> m_getPlanePathResetList = new List<List<int>>(0); //機庫發射前初始化的list
    /// <summary>
    /// Same as m_getPlanePathResetList, but built from the HangarTakeoffPrepare entries.
    /// </summary>
    [SerializeField]
    List<List<int>> m_TakeoffPathResetList = new List<List<int>>(0); //起飛時復位的list
    /// <summary>
    /// Landing planes. In this list, UsedHangerID holds a runway index into LandingRunway rather
    /// than a hangar index.
    /// </summary>
    public List<HangerPlaneAnimate> m_TouchDownPath = new List<HangerPlaneAnimate>(0); //降落中的飛機隊列

    Transform m_pointer;
    private bool _working;
    public int UseHanger;
    public GameObject Plane2;
    public int counter;
    public int counter2;

    public int counter3;

    /// <summary>
    /// Builds the device wrappers and per-hangar lists from the setup. This must run before Update
    /// or any public entry point, because they all index Trans, Takeoff and m_getPlaneQueue.
    /// </summary>
    void Awake()
    {
        // A hidden helper transform, flagged so it is neither shown nor saved with the scene.
        m_pointer = new GameObject("Pointer").transform;
        m_pointer.gameObject.hideFlags = HideFlags.HideAndDontSave;
        if (Hanger == null)
        {
            Hanger = GetComponent<NFL_HangerSetup>();
        }
        // Device objects are reparented under the carrier because their start and end poses are
        // applied as local transforms. OriginalProgress 0 and Speed 1 mean each device rests at
        // its start pose and crosses its full range in one second.
        if (Hanger.TransmissionObjs != null)
        {
            Trans = new TransmissionObject[Hanger.TransmissionObjs.Length];
            for (int a = 0; a < Hanger.TransmissionObjs.Length; a++)
            {
                if (Hanger.TransmissionObjs[a].TransmissionObj != null)
                {
                    Hanger.TransmissionObjs[a].TransmissionObj.transform.parent = transform;
                }
                Trans[a] = new TransmissionObject(Hanger.TransmissionObjs[a].TransmissionObj,
                        Hanger.TransmissionObjs[a].StartPostion, Hanger.TransmissionObjs[a].EndPostion, Hanger.TransmissionObjs[a].StartRot,
                        Hanger.TransmissionObjs[a].EndRot, Hanger.TransmissionObjs[a].MoveTransmiss, Hanger.TransmissionObjs[a].RotateTransmiss,
                        0, 1f);
            }
        }
        // Takeoff and HangerPlans get one slot per hangar, and HangerProgress gets one per device.
        HangerProgress = new float[Hanger.TransmissionObjs.Length];
        Takeoff = new bool[Hanger.HangerData.Length];
        HangerPlans = new int[Hanger.HangerData.Length];
        m_getPlaneQueue = new List<List<HangerPlaneAnimate>>();
        m_TakeOffList = new List<HangerPlaneAnimate>();
        m_WaitingAnimationFinishedList = new List<HangerPlaneAnimate>();
        // Creates a queue and two reset lists for each hangar, so every per-hangar index used
        // later by UsedHangerID must be below HangerData.Length.
        for (int a = 0; a < Hanger.HangerData.Length; a++)
        {
            Takeoff[a] = false;
            m_getPlaneQueue.Add(new List<HangerPlaneAnimate>());
            m_getPlanePathResetList.Add(new List<int>());
            m_TakeoffPathResetList.Add(new List<int>());
            List<int> listedTransmissionIDs = new List<int>();
            for (int b = 0; b < Hanger.HangerData[a].GetPlanesPathData.Length; b++)
            {
                // The Contains check keeps only the first path index per device ID. Example:
                // entries 2, 5 and 7 all using device 1 add only index 2.
                if (Hanger.HangerData[a].GetPlanesPathData[b].isUseTransmissionObj && !listedTransmissionIDs.Contains(Hanger.HangerData[a].GetPlanesPathData[b].TransmissionObjID))
                {
                    m_getPlanePathResetList[a].Add(b);
                    listedTransmissionIDs.Add(Hanger.HangerData[a].GetPlanesPathData[b].TransmissionObjID);
                }
            }
            listedTransmissionIDs.Clear();
            for (int c = 0; c < Hanger.HangerData[a].HangarTakeoffPrepare.Length; c++)
            {
                if (Hanger.HangerData[a].HangarTakeoffPrepare[c].isUseTransmissionObj && !listedTransmissionIDs.Contains(Hanger.HangerData[a].HangarTakeoffPrepare[c].TransmissionObjID))
                {
                    m_TakeoffPathResetList[a].Add(c);
                    listedTransmissionIDs.Add(Hanger.HangerData[a].HangarTakeoffPrepare[c].TransmissionObjID);
                }
            }
        }
        if (Hanger.RemoveObjects != null)//刪除通用移除物件
        {
            for (int b = 0; b < Hanger.RemoveObjects.Length; b++)
            {
                if (Hanger.RemoveObjects[b] != null)
                {
                    Destroy(Hanger.RemoveObjects[b].gameObject);
                }
            }
        }
    }



    // Update is called once per frame
    void Update()
    {
        // Only the owning client counts down runway timers; other clients keep whatever _working
        // value they last had, which starts as false.
        if (shipValue.isOwner)
        {
            _working = false;
            for (int i = 0; i < shipValue.RunwayTakeoffTime.Length; ++i)
            {
                if (shipValue.RunwayTakeoffTime[i] > 0)
                {
                    // When a timer drops from positive to zero or below within this frame,
                    // CheckRunwayStatus runs once for that runway. It does not run again, because
                    // the timer then fails the > 0 test.
                    shipValue.RunwayTakeoffTime[i] -= Time.deltaTime;
                    if (shipValue.RunwayTakeoffTime[i] <= 0)
                    {
                        shipValue.CheckRunwayStatus(i);
                    }
                    _working = true;
                }
                // A runway keeps the deck in the Working stage while a landing is flagged on it or
                // while any hangar use is counted against it.
                if (shipValue.RunwayLanding[i]) _working = true;
                if (shipValue.RunwayUsedHangerCount[i] != 0) _working = true;
            }
        }
        if (_working)
        {
            // Resetting the blend to 0 on each stage switch restarts the deck parts' motion from
            // the new stage's start pose.
            if (CurrentStage != CarrierStage.Working)
            {
                CurrentStage = CarrierStage.Working;
                m_stageProgress = 0f;
            }
        }
        else if (CurrentStage != CarrierStage.idle)
        {
            CurrentStage = CarrierStage.idle;
            m_stageProgress = 0f;
        }

        // Blending stops once it reaches 1, and stops entirely while the ship is sunk.
        if (!shipValue.sunk && m_stageProgress < 1f)
        {
            // At 0.25 per second a full stage change takes four seconds. Example: after 2 s the
            // blend is 0.5, or 0.5 again for an inverted part.
            m_stageProgress += 0.25f * Time.deltaTime;
            if (m_stageProgress > 1) m_stageProgress = 1f;
            if (Hanger.AnimatedParts != null && Hanger.CarrierStages != null && Hanger.CarrierStages.Length > 0 && Hanger.AnimatedParts.Length > 0)
            {
                // The loop runs over the stage's AnimateData, but each entry indexes AnimatedParts
                // with the same i. That requires AnimateData to be no longer than AnimatedParts.
                // InverseAnimation makes a part move from its end pose toward its start pose.
                for (int i = 0; i < Hanger.CarrierStages[(int)CurrentStage].AnimateData.Length; ++i)
                {
                    if (Hanger.AnimatedParts[i].MovePart)
                    {
                        Hanger.AnimatedParts[i].AnimatedPart.transform.localPosition = Vector3.Lerp(
                            Hanger.AnimatedParts[i].StartPostion,
                            Hanger.AnimatedParts[i].EndPostion,
                            Hanger.CarrierStages[(int)CurrentStage].AnimateData[i].InverseAnimation ? 1f - m_stageProgress : m_stageProgress);
                    }
                    if (Hanger.AnimatedParts[i].RotatePart)
                    {
                        Hanger.AnimatedParts[i].AnimatedPart.transform.localEulerAngles = LerpAngleDirection(
                            Hanger.AnimatedParts[i].StartRot,
                            Hanger.AnimatedParts[i].EndRot,
                            Hanger.CarrierStages[(int)CurrentStage].AnimateData[i].InverseAnimation ? 1f - m_stageProgress : m_stageProgress);
                    }
                }

            }
        }

        //控制飛機動畫播放順序 固定 0 ~ n 
        #region

        for (int i = 0; i < m_getPlaneQueue.Count; i++)
        {
            // Only the head of each hangar queue animates, so a plane waits until the plane ahead
            // of it in that hangar has been moved to m_waitingPosQueue.
            if (m_getPlaneQueue[i].Count > 0)
            {
                PlayGetPlaneFromHangerAnimation(m_getPlaneQueue[i][0]);
            }
        }
        // Every plane heading to a waiting spot animates each frame; these planes do not wait for
        // one another.
        for (int i = 0; i < m_waitingPosQueue.Count; i++)
        {
            PlayMovePlaneToWaitPos(m_waitingPosQueue[i]);
        }
        for (int i = 0; i < m_TakeOffList.Count; i++)
        {
            // A plane that launches leaves the list, and the next one moves up to i.
            int count = m_TakeOffList.Count;
            PlaneTakeOffNow(m_TakeOffList[i]);
            if (m_TakeOffList.Count < count) i--;
        }
        // Landing planes advance every frame through their touchdown phases.
        for (int i = 0; i < m_TouchDownPath.Count; i++)
        {
            PlaneTouchDown(m_TouchDownPath[i]);
        }
        #endregion
        // Devices move after all plane steps for this frame, so a reservation or Next made above
        // takes effect in the same frame.
        for (int i = 0; i < Trans.Length; i++)
        {
            Trans[i].MoveTransObj();
        }
    }

    /// <summary>
    /// Advances one plane through entry step of path. Each call runs at most one sub-phase: 1
    /// reserve the device of the next entry and wait until it is at its pick-up pose; 2 turn toward
    /// the target, or away from it if MoveAhead is false; 3 move to TargetPostion; 4 turn to
    /// TargetRot; 5 board the next device and release the last. Reaching the end sets isFinished
    /// and step = nextStep, so callers check isFinished after the call. lastStep and nextStep are
    /// chosen by each caller, so any out-of-range value just means no device.
    /// </summary>
    void RunPathAnimation(HangerPlaneAnimate _an, NFL_HangerSetup.NFL_HangerPathData[] path, int step, int lastStep, int nextStep, bool resetTransmission)
    {
        // An entry that uses a device is ridden, not walked. The plane waits here until its device
        // reaches WaitForClientOut, then is reparented back to the carrier. Its current local pose
        // is then read so that the carried position becomes its new start.
        if (path[step].isUseTransmissionObj)//必須在傳送點前等待
        {
            if (Trans[path[step].TransmissionObjID].CanGetOut())
            {
                _an.Plane.transform.SetParent(this.transform);
                _an.CurrentPosition = _an.Plane.transform.localPosition;
                _an.CurrentAngle = _an.Plane.transform.localEulerAngles;
                _an.isFinished = true;
                _an.step = nextStep;
            }
            else
            {
                return;
            }
        }

        // The 0.1 s pause is applied before every sub-phase, because each phase change resets the
        // timer.
        _an.intervalTimer += Time.deltaTime;
        if (_an.intervalTimer < 0.1f)
        {
            return;
        }

        // Reserving ahead makes the device travel to its pick-up pose while this plane is still
        // moving, rather than after it arrives.
        if (_an.InternalStep == 1)//連接下一次要使用的傳送點(實質上為讓主船主機下次搜尋為此船)
        {
            if (nextStep >= 0 && nextStep < path.Length && path[nextStep].isUseTransmissionObj)
            {
                if (!_an.isReady)
                {
                    // With InverseAnimation set, the device picks up at progress 1 and delivers at
                    // 0; otherwise it picks up at 0 and delivers at 1. AssignWork returns false
                    // while another passenger holds the device, so this retries every frame.
                    if (Trans[path[nextStep].TransmissionObjID].AssignWork(path[nextStep].InverseAnimation ? 1f : 0f, path[nextStep].InverseAnimation ? 0f : 1f, _an.PassengerID))
                    {
                        _an.isReady = true;
                    }
                }
                else
                {
                    if (Trans[path[nextStep].TransmissionObjID].CanGetIn())
                    {
                        _an.isReady = false;
                        _an.InternalStep++;
                        _an.intervalTimer = 0;
                    }
                }
            }
            else
            {
                _an.InternalStep++;
                _an.intervalTimer = 0;
            }
        }
        else if (_an.InternalStep == 2)//前後偏移量 (讓飛機會有點向前迴轉的動畫)
        {
            // The heading is computed once per entry, from the position at the start of the phase,
            // and cached in HeadingForward.
            if (!path[step].SkipAhead)
            {
                if (!_an.isReady)
                {
                    // With MoveAhead false, the reversed direction makes the plane face away from
                    // the target, so the translation in phase 3 moves it tail-first.
                    _an.HeadingForward = GetAngleDirection(_an.CurrentPosition, path[step].TargetPostion, path[step].MoveAhead);
                    _an.isReady = true;
                }
                // PlaneRotateSpeed is degrees per second on each Euler axis. MoveToEulerAngle
                // returns each target angle exactly when that axis is within one frame's step, so
                // this equality does trigger.
                _an.CurrentAngle = MoveToEulerAngle(_an.CurrentAngle, _an.HeadingForward, Hanger.PlaneRotateSpeed);
                if (_an.CurrentAngle == _an.HeadingForward)
                {
                    _an.isReady = false;
                    _an.InternalStep++;
                    _an.intervalTimer = 0;
                }
            }
            else
            {
                _an.InternalStep++;
                _an.intervalTimer = 0;
            }
        }
        else if (_an.InternalStep == 3)//平移 
        {
            // Vector3.MoveTowards returns the exact target when it is within one frame's step, so
            // this equality ends the phase. Example: at 2 units/s and 60 fps, 1 unit takes 30
            // frames.
            _an.CurrentPosition = Vector3.MoveTowards(_an.CurrentPosition, path[step].TargetPostion, Hanger.PlaneTranslateSpeed * Time.deltaTime);
            if (_an.CurrentPosition == path[step].TargetPostion)
            {
                _an.InternalStep++;
                _an.intervalTimer = 0;
            }
        }
        else if (_an.InternalStep == 4)//旋轉角度
        {
            // SkipRotate keeps the heading from phase 2 rather than turning to TargetRot.
            if (!path[step].SkipRotate)
            {
                _an.CurrentAngle = MoveToEulerAngle(_an.CurrentAngle, path[step].TargetRot, Hanger.PlaneRotateSpeed);
                if (_an.CurrentAngle == path[step].TargetRot)
                {
                    _an.InternalStep++;
                    _an.intervalTimer = 0;
                }
            }
            else
            {
                _an.InternalStep++;
                _an.intervalTimer = 0;
            }
        }
        else if (_an.InternalStep == 5)
        {
            // Boarding reparents the plane under the device and converts its pose into the
            // device's local space, so it rides along as the device moves. Next then sends the
            // device toward its drop-off.
            if (nextStep >= 0 && nextStep < path.Length && path[nextStep].isUseTransmissionObj)
            {
                _an.Plane.transform.SetParent(Trans[path[nextStep].TransmissionObjID].TransObj.transform);
                _an.CurrentPosition = _an.Plane.transform.localPosition;
                _an.CurrentAngle = _an.Plane.transform.localEulerAngles;
                Trans[path[nextStep].TransmissionObjID].Next(_an.PassengerID);
            }
            // Next on the last device releases it only if it is in WaitForClientOut for this
            // passenger; otherwise it has no effect.
            if (resetTransmission && lastStep >= 0 && lastStep < path.Length && path[lastStep].isUseTransmissionObj)
            {
                Trans[path[lastStep].TransmissionObjID].Next(_an.PassengerID);
            }
            // Resets the sub-phase so that the next call starts the next entry at phase 1.
            _an.InternalStep = 1;
            _an.intervalTimer = 0;
            _an.isFinished = true;
            _an.step = nextStep;
        }

        // The stored pose is written back every call. This includes frames where the plane is only
        // waiting, which keeps it in place under its current parent.
        _an.Plane.transform.localPosition = _an.CurrentPosition;
        _an.Plane.transform.localEulerAngles = _an.CurrentAngle;
    }

    /// <summary>
    /// Walks the hangar's GetPlanesPathData, releasing used devices as it goes. Once step runs past
    /// the last entry, the plane moves to the waiting stage.
    /// </summary>
    void PlayGetPlaneFromHangerAnimation(HangerPlaneAnimate _an)
    {
        // Past the end, nothing is done; the record is normally moved off this queue in the same
        // call in which it finished.
        if (_an.step < Hanger.HangerData[_an.UsedHangerID].GetPlanesPathData.Length)
        {
            RunPathAnimation(_an, Hanger.HangerData[_an.UsedHangerID].GetPlanesPathData, _an.step, _an.step - 1, _an.step + 1, true);
            if (_an.step >= Hanger.HangerData[_an.UsedHangerID].GetPlanesPathData.Length)
            {
                // With WaitingOneByOne, the waiting walk starts at the StartPointID of the plane's
                // own spot. Otherwise it begins at the plane's spot index itself.
                if (Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne)
                {
                    _an.step = Hanger.HangerData[_an.UsedHangerID].WaitingPos[_an.WaitingPosID].StartPointID;
                }
                else
                {
                    _an.step = _an.WaitingPosID;
                }
                _an.isFinished = false;
                _an.InternalStep = 1;
                // Removing the head lets the next plane from this hangar start on the following
                // frame.
                m_getPlaneQueue[_an.UsedHangerID].Remove(_an);
                m_waitingPosQueue.Add(_an);
            }
        }
    }

    /// <summary>
    /// Walks WaitingPos until the plane reaches its own spot, then hands it to the Prepare stage.
    /// </summary>
    void PlayMovePlaneToWaitPos(HangerPlaneAnimate _an)
    {
        // Keeps the entry index from before the call, because a finished RunPathAnimation has
        // already overwritten step with nextStep.
        int ustep = _an.step;

        // The last and next indices are swapped compared with the hangar path: lastStep is step +
        // 1, and nextStep is step - 1, or in WaitingOneByOne mode the entry's TransmissionObjID
        // field, used as an index into WaitingPos.
        RunPathAnimation(_an, Hanger.HangerData[_an.UsedHangerID].WaitingPos, _an.step, _an.step + 1,
            Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne ? Hanger.HangerData[_an.UsedHangerID].WaitingPos[_an.step].TransmissionObjID : _an.step - 1, true);
        if (_an.isFinished)
        {
            _an.isFinished = false;

            // The walk ends when nextStep is negative, when the hangar is not in one-by-one mode,
            // or when the entry just completed is the plane's own spot.
            if (_an.step < 0 || !Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne ||
                (Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne && ustep == _an.WaitingPosID))
            {
                if (!Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne || (Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne && ustep == _an.WaitingPosID))
                {
                    // The TransmissionObjID field of the plane's own spot is stored as its step.
                    // PlaneTakeOffNow later uses it as the starting index into
                    // HangarTakeoffPrepare.
                    _an.step = Hanger.HangerData[_an.UsedHangerID].WaitingPos[_an.WaitingPosID].TransmissionObjID;
                }
                _an.InternalStep = 1;
                _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Prepare);
                m_waitingPosQueue.Remove(_an);
            }
        }
    }

    /// <summary>
    /// Runs in two phases, selected by TakeoffPath. Before it is set, the plane waits out its delay
    /// and, in one-by-one mode, finishes its waiting walk. After it is set, the plane walks
    /// HangarTakeoffPrepare and then accelerates to its launch point, where it is launched and
    /// removed from m_TakeOffList.
    /// </summary>
    void PlaneTakeOffNow(HangerPlaneAnimate _an)
    {
        if (!_an.TakeoffPath)
        {
            // The delay keeps counting down in later frames even when it is no longer positive,
            // which does not matter because only the > 0 test reads it.
            _an.TakeoffDelay -= Time.deltaTime;
            if (_an.TakeoffDelay > 0) return;
            // In TakeoffOneByOne mode a plane must first reach the end of its waiting chain before
            // it can start the takeoff path.
            if (Hanger.HangerData[_an.UsedHangerID].TakeoffOneByOne)
            {
                if (!_an.isFinished)
                {
                    int _ustep = _an.step;

                    // The waiting walk reuses the same last/next index scheme as
                    // PlayMovePlaneToWaitPos.
                    if (Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne)
                    {
                        RunPathAnimation(_an, Hanger.HangerData[_an.UsedHangerID].WaitingPos, _an.step, _an.step + 1,
                            Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne ? Hanger.HangerData[_an.UsedHangerID].WaitingPos[_an.step].TransmissionObjID : _an.step - 1, true);
                    }
                    else
                    {
                        // Without WaitingOneByOne there is no chain to walk, so the plane is
                        // treated as already at the end.
                        _an.isFinished = true;
                    }
                    if (_an.isFinished)
                    {
                        _an.isFinished = false;
                        // The plane goes on only when the chain has ended (nextStep negative),
                        // when the hangar is not chained, or when the entry just finished is
                        // marked EndPoint.
                        if (_an.step < 0 || !Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne ||
                            (_an.step >= 0 && Hanger.HangerData[_an.UsedHangerID].WaitingOneByOne && Hanger.HangerData[_an.UsedHangerID].WaitingPos[_ustep].EndPoint))
                        {
                            if (_an.step >= 0)
                            {
                                // Skipped when step is negative; otherwise the finished entry's
                                // TransmissionObjID field becomes the first index into
                                // HangarTakeoffPrepare.
                                _an.step = Hanger.HangerData[_an.UsedHangerID].WaitingPos[_ustep].TransmissionObjID;
                            }
                            _an.TakeoffPath = true;
                            _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Takeoff);
                        }
                    }
                }
                else
                {
                    // isFinished was preset by PlaneTakeoffNow for a plane already standing at an
                    // EndPoint spot, so it starts the takeoff path at once.
                    _an.TakeoffPath = true;
                    _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Takeoff);
                }
            }
            else
            {
                // Without TakeoffOneByOne, the step set by PlaneTakeoffNow is used directly as the
                // takeoff path start.
                _an.isFinished = false;
                _an.TakeoffPath = true;
                _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Takeoff);
            }
        }
        else
        {
            // While step is inside HangarTakeoffPrepare the plane walks the prepare path. Setting
            // step to the path length switches to the launch run below.
            if (_an.step < Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare.Length)
            {
                int ustep = _an.step;
                // Passing false leaves devices from earlier entries held after the plane steps off
                // them.
                RunPathAnimation(_an, Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare, _an.step, _an.step - 1, _an.step + 1, false);
                if (_an.isFinished)
                {
                    _an.isFinished = false;
                    // A prepare entry that uses no device but has a TransmissionObjID other than
                    // -1 ends the walk early. For such an entry, that field holds a TakeOffPos
                    // index instead.
                    if (_an.step >= Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare.Length || (!Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare[ustep].isUseTransmissionObj &&
                        Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare[ustep].TransmissionObjID != -1))
                    {
                        // If the walk ended by running past the last entry, ustep is the last
                        // entry, and its TransmissionObjID is used as the TakeOffPos index.
                        _an.TakeoffPosID = Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare[ustep].TransmissionObjID;
                        _an.TakeOffSpeed = 0;
                        // Constant acceleration reaching v over distance d is v² / (2d), with v =
                        // TakeoffSpeed / 11. Example: TakeoffSpeed 110 gives v = 10, and with d =
                        // 5 the acceleration is 100 / 10 = 10, so the plane hits v as it reaches
                        // the launch point.
                        _an.TakeOffAcc = Hanger.HangerData[_an.UsedHangerID].TakeoffSpeed / 11 * Hanger.HangerData[_an.UsedHangerID].TakeoffSpeed / 11 /
                            (2 * Vector3.Distance(Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare[ustep].TargetPostion, Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].TargetPostion)); //飛機起飛加速度 = 從飛機起始位置平移到gate後方的位置。
                        // Jumping step to the path length routes later frames to the launch run,
                        // and leaves InternalStep at 1 for the turn toward the launch point.
                        _an.step = Hanger.HangerData[_an.UsedHangerID].HangarTakeoffPrepare.Length;
                    }
                }
            }
            else
            {
                // Same 0.1 s pause between launch phases as in RunPathAnimation.
                _an.intervalTimer += Time.deltaTime;
                if (_an.intervalTimer < 0.1f)
                {
                    return;
                }
                // Launch phase 1 turns the plane in place toward the launch point, writing its
                // rotation each frame because RunPathAnimation no longer does.
                if (_an.InternalStep == 1)
                {
                    if (!_an.isReady)
                    {
                        _an.HeadingForward = GetAngleDirection(_an.CurrentPosition, Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].TargetPostion, Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].MoveAhead);
                        _an.isReady = true;
                    }
                    _an.CurrentAngle = MoveToEulerAngle(_an.CurrentAngle, _an.HeadingForward, Hanger.PlaneRotateSpeed);
                    _an.Plane.transform.localEulerAngles = _an.CurrentAngle;

                    if (_an.CurrentAngle == _an.HeadingForward)
                    {
                        _an.isReady = false;
                        _an.InternalStep++;
                        _an.intervalTimer = 0;
                    }
                }
                else if (_an.InternalStep == 2)
                {
                    // The launch run works in world space, re-reading the ship's transform each
                    // frame, so the launch point follows the moving carrier.
                    Vector3 worldTakeoffPos = base.transform.TransformPoint(Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].TargetPostion);

                    // Speed starts from 0 and grows by TakeOffAcc per second. The plane's own
                    // speed readout is fed the same value.
                    _an.TakeOffSpeed += _an.TakeOffAcc * Time.deltaTime;

                    _an.LastPosition = _an.Plane.transform.position;

                    _an.Plane.transform.position = Vector3.MoveTowards(_an.Plane.transform.position, worldTakeoffPos, _an.TakeOffSpeed * Time.deltaTime);
                    _an.Plane.TakeoffLandingSpeed(_an.TakeOffSpeed);
                    {
                        // Vector3 == is approximate, so this fires when MoveTowards lands on the
                        // target.
                        if (_an.Plane.transform.position == worldTakeoffPos)
                        {
                            float lastDistance = Vector3.Distance(_an.LastPosition, _an.Plane.transform.position);
                            // If the plane reached the point before using all of this frame's
                            // travel, the rest is added along its forward axis so it does not
                            // appear to pause. Example: travel 0.5 with 0.2 used moves 0.3
                            // further.
                            if (lastDistance < _an.TakeOffSpeed * Time.deltaTime)
                            {
                                _an.Plane.transform.position = _an.Plane.transform.position +
                                _an.Plane.transform.forward * (_an.TakeOffSpeed * Time.deltaTime - lastDistance);
                            }


                            // The plane takes off at its run speed plus the ship's trueSpeed
                            // scaled by 0.26.
                            _an.Plane.PlaneTakeoff(_an.TakeOffSpeed + shipValue.trueSpeed * 0.26f, true);
                            if (Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].isUseTransmissionObj)
                            {
                                Trans[Hanger.HangerData[_an.UsedHangerID].TakeOffPos[_an.TakeoffPosID].TransmissionObjID].Next(_an.PassengerID);
                            }
                            _an.LastDirection = _an.Plane.transform.localEulerAngles;
                            _an.InternalStep = 1;
                            _an.progress = 0;
                            _an.intervalTimer = 0f;
                            _an.isReady = false;
                            _an.ResetStatus();
                            // The caller loop in Update sees the shorter list and steps its index
                            // back, so the next plane is not skipped.
                            m_TakeOffList.Remove(_an);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Landing state machine keyed on step. Step 0 flies the plane from its current world position
    /// to TouchDownPath[1], blending smoothly from where it was. Step 1 brakes along the deck, and
    /// step 2 slows to a stop and plays the plane's animation progress back to 0 before wing
    /// folding. From step 3 on it follows the rest of TouchDownPath as a normal path, then returns
    /// the plane to its hangar.
    /// </summary>
    public void PlaneTouchDown(HangerPlaneAnimate _an)
    {
        if (_an.step == 0) //降落滑行
        {
            // LastPosition is used here as the world-space target, recomputed each frame so that
            // it tracks the moving ship.
            _an.LastPosition = this.transform.TransformPoint(Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[1].TargetPostion);
            // The closing speed adds the ship's trueSpeed scaled by 0.26, the same term used at
            // launch, so the approach accounts for the deck moving away.
            _an.CurrentPosition = Vector3.MoveTowards(_an.CurrentPosition, _an.LastPosition, (_an.TakeOffSpeed + shipValue.trueSpeed * 0.26f) * Time.deltaTime);
            if (_an.progress < 1)
            {
                // progress rises toward 1 as the plane nears the touchdown point; LandingDistance
                // is passed to DistanceRate here. The plane is drawn between its starting point,
                // stored in HeadingForward in local space and re-projected each frame, and the
                // straight-line position, so the approach bends smoothly onto the runway line.
                _an.progress = 1 - Mathf.Clamp01(NFL_PlaneMovement.DistanceRate(_an.CurrentPosition, _an.LastPosition, Hanger.LandingRunway[_an.UsedHangerID].LandingDistance, 1));
                _an.Plane.transform.position = Vector3.Lerp(transform.TransformPoint(_an.HeadingForward), _an.CurrentPosition, _an.progress);
                _an.Plane.transform.eulerAngles = LerpAngleDirection(_an.Plane.transform.eulerAngles, transform.eulerAngles, _an.progress);
            }
            else
            {
                _an.Plane.transform.position = _an.CurrentPosition;
                _an.Plane.transform.eulerAngles = transform.eulerAngles;
            }
            // Speed changes by TakeOffAcc but is kept at or above TouchDownSpeed / 11. The plane
            // therefore slows no further than its touchdown speed.
            _an.TakeOffSpeed += _an.TakeOffAcc * Time.deltaTime;
            _an.TakeOffSpeed = Mathf.Max(Hanger.LandingRunway[_an.UsedHangerID].TouchDownSpeed / 11, _an.TakeOffSpeed);
            // On arrival the plane is reparented under the carrier, and all later steps work in
            // local space.
            if (_an.LastPosition == _an.CurrentPosition)
            {
                _an.step++;
                _an.Plane.transform.SetParent(transform);
                _an.LastPosition = Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[1].TargetPostion;
                _an.Plane.transform.position = _an.CurrentPosition;
                _an.Plane.transform.localEulerAngles = Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[1].TargetRot;
                _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Takeoff);
                _an.Plane.ControlPlaneAnimationProgress(0f);
                _an.CurrentPosition = Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[1].TargetPostion;
                _an.TakeOffSpeed = Hanger.LandingRunway[_an.UsedHangerID].TouchDownSpeed / 11;
                // Braking acceleration is (stop² − touch²) / (2 × (distance − 1)), with both
                // speeds divided by 11. Example: touch 110 gives 10, stop 55 gives 5, and a
                // distance of 13.5 gives (25 − 100) / 25 = −3. Taking 1 off the distance leaves
                // that last unit for the final stop in step 2.
                _an.TakeOffAcc = (Hanger.LandingRunway[_an.UsedHangerID].StopSpeed / 11f * Hanger.LandingRunway[_an.UsedHangerID].StopSpeed / 11f - Hanger.LandingRunway[_an.UsedHangerID].TouchDownSpeed / 11f * Hanger.LandingRunway[_an.UsedHangerID].TouchDownSpeed / 11f) / (2 * (Vector3.Distance(Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[1].
                    TargetPostion, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[2].TargetPostion) - 1));
            }
        }
        else if (_an.step == 1)//滑行中減速
        {
            // progress is the DistanceRate of the plane's local position to TouchDownPath[2], with
            // the rate arguments 1 and 1, clamped to [0, 1].
            _an.progress = Mathf.Clamp01(NFL_PlaneMovement.DistanceRate(_an.Plane.transform.localPosition, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[2].TargetPostion, 1, 1));
            _an.CurrentPosition = Vector3.MoveTowards(_an.CurrentPosition, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[2].TargetPostion, _an.TakeOffSpeed * Time.deltaTime);
            _an.Plane.transform.localPosition = _an.CurrentPosition;
            _an.TakeOffSpeed += _an.TakeOffAcc * Time.deltaTime;
            // When progress is below 1, speed is set to StopSpeed / 11 and a braking rate of −v²/2
            // is set, which stops the plane within one unit. The sine value assigned here is not
            // read before step 2 recomputes progress.
            if (_an.progress < 1)
            {
                _an.progress = Mathf.Sin(180 * _an.progress * Mathf.Deg2Rad);
                _an.TakeOffSpeed = Hanger.LandingRunway[_an.UsedHangerID].StopSpeed / 11f;
                _an.TakeOffAcc = (-Hanger.LandingRunway[_an.UsedHangerID].StopSpeed / 11f * Hanger.LandingRunway[_an.UsedHangerID].StopSpeed / 11f) / 2;
                _an.step++;
                _an.LastPosition = _an.Plane.transform.localPosition;
                _an.InternalStep = 1;
            }
        }
        else if (_an.step == 2)//停止後摺疊
        {
            if (_an.InternalStep == 1)//滑行至最後水平位置 (準備摺疊中)
            {
                // The rate to the stop point is mapped through 1 − sin(90° × rate) and drives the
                // plane's animation progress. Example: a rate of 0.5 gives about 0.29.
                _an.progress = Mathf.Clamp01(NFL_PlaneMovement.DistanceRate(_an.Plane.transform.localPosition, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[2].TargetPostion, 1, 1));
                _an.progress = 1f - Mathf.Sin(90 * _an.progress * Mathf.Deg2Rad);
                _an.Plane.ControlPlaneAnimationProgress(_an.progress);
                _an.CurrentPosition = Vector3.MoveTowards(_an.CurrentPosition, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath[2].TargetPostion, _an.TakeOffSpeed * Time.deltaTime);
                _an.Plane.transform.localPosition = _an.CurrentPosition;
                if (_an.TakeOffSpeed > 0)
                {
                    _an.TakeOffSpeed += _an.TakeOffAcc * Time.deltaTime;
                }
                // Speed is never allowed below 0.01, so the plane keeps creeping toward the stop
                // point instead of stalling short of it.
                _an.TakeOffSpeed = Mathf.Max(0.01f, _an.TakeOffSpeed);
                if (_an.progress >= 1)
                {
                    _an.InternalStep++;
                    _an.LastPosition = _an.Plane.transform.localPosition;
                }
            }
            else
            {
                // At 1.5 per second, the animation progress goes from 1 to 0 in about 0.67 s,
                // after which wing folding starts.
                _an.progress -= 1.5f * Time.deltaTime;
                _an.Plane.ControlPlaneAnimationProgress(_an.progress);
                if (_an.progress <= 0) //姿態反轉完成
                {
                    _an.progress = 0f;
                    _an.step++;
                    _an.LastPosition = _an.Plane.transform.localPosition;
                    _an.CurrentPosition = _an.Plane.transform.localPosition;
                    _an.CurrentAngle = _an.Plane.transform.localEulerAngles;
                    _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.SetFold); //摺疊機翼動畫
                    _an.InternalStep = 1;
                }
            }
        }
        else if (_an.step >= 3)//回到停機位
        {
            int ustep = _an.step;
            // From step 3 the plane follows TouchDownPath as a normal path and releases devices
            // behind it.
            RunPathAnimation(_an, Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath, _an.step, _an.step - 1, _an.step + 1, true);
            if (_an.isFinished)
            {
                _an.isFinished = false;
                // Finishing entry 3 marks the wings as folded; finishing the last entry hands the
                // plane back to its squad's hangar and ends the landing.
                if (ustep == 3)
                {
                    _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Folded);
                }
                else if (_an.step >= Hanger.LandingRunway[_an.UsedHangerID].TouchDownPath.Length)//回歸機庫 
                {
                    _an.progress = 0f;
                    _an.InternalStep = 1;
                    _an.Plane.SquadPlaneReturnToHanger();
                    m_TouchDownPath.Remove(_an);
                }
            }
        }

    }
    #region 飛機生成(取)

    /// <summary>
    /// 得到 HangerPlaneAnimate 物件
    /// </summary>
    /// <param name="squad"> 中隊 </param>
    /// <param name="planeData"> 飛機資料 </param>
    /// <param name="planeCount"> 飛機數量 </param>
    /// <param name="order"> 順序 </param>
    /// <returns></returns>
    public HangerPlaneAnimate GetHangerPlane(NFL_PlaneSquad squad, NFL_PlaneData planeData, int planeCount, int order)
    {
        // Takes a record from the front of the pool, or makes a new one with a fresh passenger ID.
        // A pooled record keeps its old ID.
        HangerPlaneAnimate an;
        if (m_animationPool.Count <= 0)
        {
            an = new HangerPlaneAnimate(GlobalPassengerID_Allocator);
        }
        else
        {
            an = m_animationPool[0];
            m_animationPool.RemoveAt(0);
        }

        an.ResetStatus();
        // A plane animation object is fetched by plane name, and its model is loaded by a
        // coroutine started on this component. The load can finish after this method returns.
        an.Plane = NFL_BattlePlaneLoader.GetPlaneAnimationObject(planeData.name);
        an.Plane.transform.position = new Vector3(0f, -1000f, 0f); //先送到水外,等待動畫裡修正位置
        StartCoroutine(NFL_BattlePlaneLoader.LoadPlaneObject(an.Plane, planeData));
        an.Plane.sq = squad;

        return an;
    }

    /// <summary>
    /// 設置飛機出庫動畫資訊
    /// </summary>
    /// <param name="plane">飛機</param>
    /// <param name="hangerID">使用機庫</param>
    /// <param name="waitingPos">使用停機位置</param>
    /// <param name="planeCount">整體機庫上擁有飛機數量</param>
    /// <param name="order">順序 從0開始</param>
    public void SetPlaneToAnimation(HangerPlaneAnimate plane, int hangerID, int waitingPos, int planeCount, int order)
    {
        // All three checks log a warning and return, leaving the plane in none of the lists.
        if (Hanger == null)
        {
            Debug.LogWarning("當前船隻Hanger為空 , 卻被呼叫GetPlaneFromHanger , 無法生成飛機");
            return;
        }
        if (Hanger.HangerData == null || Hanger.HangerData.Length == 0 || Hanger.HangerData[hangerID].GetPlanesPathData == null || Hanger.HangerData[hangerID].GetPlanesPathData.Length == 0)
        {
            Debug.LogWarning("當前船隻HangerData為空或異常 , 卻被呼叫GetPlaneFromHanger , 無法生成飛機");
            return;
        }
        if (waitingPos >= Hanger.HangerData[hangerID].WaitingPos.Length)
        {
            Debug.LogWarning("當前船隻WaitingPos長度異常 , 卻被呼叫GetPlaneFromHanger , 無法生成飛機");
            return;
        }

        // Resets the record's progress flags before it is placed on the hangar exit path.
        plane.ResetStatus();

        // The old UsedHangerID is read before it is overwritten, so the record is taken off
        // whichever hangar queue it was on before. Any device it held is then released.
        m_getPlaneQueue[plane.UsedHangerID].Remove(plane);
        m_waitingPosQueue.Remove(plane);
        m_TakeOffList.Remove(plane);
        RemoveAnimationCheckTransmissionObject(plane);

        plane.UsedHangerID = hangerID;
        plane.WaitingPosID = waitingPos;
        // The plane is placed directly at entry 0, so the walk starts at entry 1.
        plane.step = 1;
        plane.InternalStep = 1;

        plane.Plane.transform.parent = transform;
        plane.Plane.transform.localPosition = Hanger.HangerData[plane.UsedHangerID].GetPlanesPathData[0].TargetPostion;
        plane.Plane.transform.localEulerAngles = Hanger.HangerData[plane.UsedHangerID].GetPlanesPathData[0].TargetRot;
        plane.CurrentPosition = plane.Plane.transform.localPosition;
        plane.CurrentAngle = plane.Plane.transform.localEulerAngles;

        // The plane leaves the hangar with folded wings.
        plane.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Folded); //機翼摺疊動畫

        m_getPlaneQueue[hangerID].Add(plane);
    }

    /// <summary>
    /// Only checks the takeoff list, so planes leaving the hangar, moving to a waiting spot or
    /// landing return false.
    /// </summary>
    public bool CheckPlaneInAnimation(HangerPlaneAnimate an)
    {
        return m_TakeOffList.Contains(an);
    }

    #endregion

    #region 飛機離開 and 回庫
    /// <summary>
    /// 起飛
    /// </summary>
    /// <param name="plane"> 飛機 </param>
    /// <param name="hangerID"> 使用哪一個機庫 </param>
    /// <param name="waitingPos"> 使用停等機位置 </param>
    /// <param name="count"> 當前艦上飛機數量 </param>
    /// <param name="order"> 飛機編號(從0號飛機開始) </param>
    public void PlaneTakeoffNow(HangerPlaneAnimate plane, int hangerID, int waitingPos, int count, int order, float additionalTime)
    {
        // Detaches the record from the exit queue, waiting queue and takeoff list, and releases
        // its devices, so it can be restarted even while mid-sequence. Landing records are not
        // removed here.
        m_getPlaneQueue[plane.UsedHangerID].Remove(plane);
        m_waitingPosQueue.Remove(plane);
        m_TakeOffList.Remove(plane);
        RemoveAnimationCheckTransmissionObject(plane);

        plane.ResetStatus();

        plane.UsedHangerID = hangerID;
        plane.WaitingPosID = waitingPos;

        plane.Plane.transform.SetParent(transform);
        plane.Plane.transform.localPosition = Hanger.HangerData[plane.UsedHangerID].WaitingPos[plane.WaitingPosID].TargetPostion;
        plane.Plane.transform.localEulerAngles = Hanger.HangerData[plane.UsedHangerID].WaitingPos[plane.WaitingPosID].TargetRot;
        plane.CurrentPosition = plane.LastPosition = plane.Plane.transform.localPosition;
        plane.CurrentAngle = plane.LastDirection = plane.Plane.transform.localEulerAngles;

        // The step chosen here is read by PlaneTakeOffNow. Without WaitingOneByOne, the spot's
        // TransmissionObjID field is the takeoff path index; with it, an EndPoint spot uses the
        // same field and is marked finished, and other spots walk the chain from their own index.
        if (!Hanger.HangerData[plane.UsedHangerID].WaitingOneByOne)
        {
            plane.step = Hanger.HangerData[plane.UsedHangerID].WaitingPos[plane.WaitingPosID].TransmissionObjID;
        }
        else
        {
            if (Hanger.HangerData[plane.UsedHangerID].WaitingPos[plane.WaitingPosID].EndPoint)
            {
                plane.step = Hanger.HangerData[plane.UsedHangerID].WaitingPos[plane.WaitingPosID].TransmissionObjID;
                plane.isFinished = true;
            }
            else
            {
                plane.step = plane.WaitingPosID;
            }
        }

        plane.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Takeoff);
        // The delay is a slot number times the hangar's TakeoffDelay, plus additionalTime.
        // Example: count 4, order 0, with inverse order gives slot 3, so 3 × TakeoffDelay +
        // additionalTime.
        plane.TakeoffDelay = (Hanger.HangerData[plane.UsedHangerID].InverseTakeoffOrder ? count - 1 - order : order) * Hanger.HangerData[plane.UsedHangerID].TakeoffDelay + additionalTime; 
        //加入起飛等待時間

        m_TakeOffList.Add(plane);
    }

    /// <summary>
    /// 判斷某飛機是否處於 " 準備起飛 " 的狀態
    /// </summary>
    /// <param name="plane"></param>
    /// <returns></returns>
    public bool IsPlaneInTheTakeoffList(HangerPlaneAnimate plane)
    {
        // True only while the plane is still on the takeoff list, which covers the delay, the walk
        // and the launch run.
        return m_TakeOffList.Contains(plane);
    }

    /// <summary>
    /// 將起飛飛機移出
    /// </summary>
    /// <param name="plane"></param>
    public void RemovePlaneFromTakeoffList(HangerPlaneAnimate plane)
    {
        // Also releases any device the plane holds, so the launch stops without blocking other
        // planes.
        m_TakeOffList.Remove(plane);
        RemoveAnimationCheckTransmissionObject(plane);
    }


    /// <summary>
    /// 找飛機機庫裡的起飛時實際順序(因為有些起飛是反過來的)
    /// </summary>
    /// <param name="hangerID"></param>
    /// <param name="count"></param>
    /// <param name="order"></param>
    /// <returns></returns>
    public int GetPlaneRealOrder(int hangerID, int count, int order)
    {
        // The count is clamped to the number of waiting spots and the order to the last spot before
        // the order is reversed. Example: count 4, order 1, inverse gives 4 - 1 - 1 = 2.
        count = Mathf.Clamp(count, 0, Hanger.HangerData[hangerID].WaitingPos.Length);
        order = Mathf.Clamp(order, 0, Hanger.HangerData[hangerID].WaitingPos.Length - 1);
        return Hanger.HangerData[hangerID].InverseTakeoffOrder ? count - 1 - order : order;
    }

    /// <summary>
    /// 找飛機機庫裡最後發射時的實際數字
    /// </summary>
    /// <param name="hangerID"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public int GetPlaneLastHangerNum(int hangerID, int count)
    {
        // Returns the slot of the plane that launches last. Example: count 5 with inverse order
        // gives 4, otherwise 0.
        return Hanger.HangerData[hangerID].InverseTakeoffOrder ? count - 1 : 0;
    }

    /// <summary>
    /// 機庫中飛機起飛延遲
    /// </summary>
    public float GetHangerAnimationTakeoffDelay(int hangerID)
    {
        // Seconds between successive planes of this hangar, as used in PlaneTakeoffNow.
        return Hanger.HangerData[hangerID].TakeoffDelay;
    }

    #endregion

    /// <summary>
    /// Removes the record from all four lists and releases its devices. The Contains check makes a
    /// second call harmless, so the plane objects are not handed back twice.
    /// </summary>
    public void RemovePlaneFromAnimation(HangerPlaneAnimate plane, NFL_PlaneData planeData)
    {
        m_getPlaneQueue[plane.UsedHangerID].Remove(plane);
        m_waitingPosQueue.Remove(plane);
        m_TakeOffList.Remove(plane);
        m_TouchDownPath.Remove(plane);
        RemoveAnimationCheckTransmissionObject(plane);

        plane.ResetStatus();
        if (!m_animationPool.Contains(plane))
        {
            NFL_BattlePlaneLoader.ReturnPlaneObjectToPool(planeData, plane.Plane);
            NFL_BattlePlaneLoader.ReturnPlaneAnimationObject(plane.Plane);
            m_animationPool.Add(plane);
        }
    }

    /// <summary>
    /// Detaches the record from every list and device but leaves its state, plane object and model
    /// with the caller.
    /// </summary>
    public void RemovePlaneFromAnimationNotReturnToPool(HangerPlaneAnimate plane, NFL_PlaneData planeData)
    {
        m_getPlaneQueue[plane.UsedHangerID].Remove(plane);
        m_waitingPosQueue.Remove(plane);
        m_TakeOffList.Remove(plane);
        m_TouchDownPath.Remove(plane);
        RemoveAnimationCheckTransmissionObject(plane);
    }

    public void ReturnHangerPlaneAnimateToPool(HangerPlaneAnimate plane)
    {

    }

    /// <summary>
    /// Each Euler axis uses Mathf.LerpAngle, which goes the short way around. Example: 350 to 10 at
    /// t 0.5 gives 360, the same heading as 0, rather than 180.
    /// </summary>
    static Vector3 LerpAngleDirection(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(
            Mathf.LerpAngle(from.x, to.x, t),
            Mathf.LerpAngle(from.y, to.y, t),
            Mathf.LerpAngle(from.z, to.z, t)
        );
    }

    /// <summary>
    /// Here t is degrees per second; each axis moves by at most t × deltaTime and returns the exact
    /// target angle once it is within that step.
    /// </summary>
    static Vector3 MoveToEulerAngle(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(

            Mathf.MoveTowardsAngle(from.x, to.x, t * Time.deltaTime),
            Mathf.MoveTowardsAngle(from.y, to.y, t * Time.deltaTime),
            Mathf.MoveTowardsAngle(from.z, to.z, t * Time.deltaTime)

        );
    }

    /// <summary>
    /// Returns Euler angles in degrees (57.29578 per radian): pitch from -asin(y) (a positive pitch
    /// tips the nose down) and yaw from atan2(x, z). Example: direction (1, 0, 0) gives (0, 90, 0).
    /// </summary>
    Vector3 GetAngleDirection(Vector3 posFrom, Vector3 posTo, bool ahead)
    {
        // MoveAhead false flips the direction so the plane faces away from its target. The
        // comparison with 0 for roll means the plane is always level after a turn.
        Vector3 d = ((posTo - posFrom) * (ahead ? 1f : -1f)).normalized;
        return new Vector3(Mathf.Asin(d.y) * -Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
    }

    /////降落
    public Vector3 GetLandingPos(int runwayID) //飛機初始安排到降落跑道區的初始位置
    {
        // Converts the runway's first touchdown point from the carrier's local space to world
        // space, for placing incoming planes.
        return transform.TransformPoint(Hanger.LandingRunway[runwayID].TouchDownPath[0].TargetPostion);
    }

    public float GetLandingHeight(int runwayID)
    {
        return transform.TransformPoint(Hanger.LandingRunway[runwayID].TouchDownPath[0].TargetPostion).y;
    }

    public float GetLandingSpeed(int runwayID) //得到飛機進場時的根部船艦速度
    {
        // The approach speed is LandingSpeed / 11 plus the ship's trueSpeed scaled by 0.26, the
        // same ship term used in PlaneTouchDown step 0.
        return Hanger.LandingRunway[runwayID].LandingSpeed / 11 + shipValue.trueSpeed * 0.26f;
    }

    public float GetMinLandingDistance()
    {
        return Hanger.MinLandingDistance;
    }

    public float GetLandingDelay(int runwayID)
    {
        return Hanger.LandingRunway[runwayID].LandingDelay;
    }

    /// <summary>
    /// Restarts a record as a landing. It clears its state, releases its devices and queues it on
    /// m_TouchDownPath at step 0.
    /// </summary>
    public void SetLandingAnimation(HangerPlaneAnimate _an, int runwayID)
    {

        m_TouchDownPath.Remove(_an);
        _an.ResetStatus();
        RemoveAnimationCheckTransmissionObject(_an);
        // For landings, UsedHangerID stores the runway index, which is why PlaneTouchDown indexes
        // LandingRunway with it.
        _an.UsedHangerID = runwayID;
        _an.TakeOffSpeed = Hanger.LandingRunway[runwayID].LandingSpeed / 11f;
        _an.Plane.SetPlaneStage(NFL_PlaneAnimation.PlaneStage.Landing);
        _an.CurrentPosition = transform.TransformPoint(Hanger.LandingRunway[runwayID].TouchDownPath[0].TargetPostion);
        // Stores the plane's current position in carrier-local space as the start point of the
        // blend in step 0.
        _an.HeadingForward = this.transform.InverseTransformPoint(_an.Plane.transform.position);
        // Acceleration that takes the approach speed to touchdown speed over the first path
        // segment: (touch² − approach²) / (2d). Example: LandingSpeed 220 gives 20, TouchDownSpeed
        // 110 gives 10, and d = 15 gives (100 − 400) / 30 = −10.
        _an.TakeOffAcc = (Hanger.LandingRunway[runwayID].TouchDownSpeed / 11 * Hanger.LandingRunway[runwayID].TouchDownSpeed / 11 - _an.TakeOffSpeed * _an.TakeOffSpeed) /
            (2 * Vector3.Distance(Hanger.LandingRunway[runwayID].TouchDownPath[0].TargetPostion, Hanger.LandingRunway[runwayID].TouchDownPath[1].TargetPostion));
        m_TouchDownPath.Add(_an);
    }

    /// <summary>
    /// Calls QuitWork on every device. Only a device whose passenger ID matches this record is
    /// released, so the others are unaffected.
    /// </summary>
    void RemoveAnimationCheckTransmissionObject(HangerPlaneAnimate _an)
    {
        for (int i = 0; i < Trans.Length; i++)
        {
            Trans[i].QuitWork(_an.PassengerID);
        }
    }
}
