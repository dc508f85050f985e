/*
 * Runs the battle camera as a two-level rig: camTrans is a pivot placed at or near the watched
 * ship or aircraft, and the main camera hangs beneath it with a local offset and pitch. Touch
 * callbacks change yaw (c_rotY), pitch (c_vertical) and zoomValue. In ship focus, LateUpdate
 * passes these through CalculateZoomValue, which picks one of three camera states, finds the aim
 * point, sets the player's shoot distance and facing, and writes the ship_* pose fields that
 * LateUpdate then applies. In plane focus, PlaneCamera fills TransPos and TransRot instead.
 * Auto-aim, target locking, the ruler and team-ship cycling all write the same yaw and pitch
 * fields, and the static _ins exposes the one instance to static helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattleCamera : MonoBehaviour
{
    /// <summary>
    /// Shared with other code each frame. With no observer both hold the camera position. In ship
    /// focus CameraPosition is the camera's x and z at wave height and CameraFocusPoint is the
    /// player position. Both go back to zero in OnDestroy.
    /// </summary>
    public static Vector3 CameraPosition = Vector3.zero;
    public static Vector3 CameraFocusPoint = Vector3.zero;
    public Text CurrentShipname;
    public Image CutShipLeftBtn;
    public Image CutShipRightBtn;
    /// <summary>
    /// camTrans carries yaw and position; camMain is the camera transform beneath it. Awake builds
    /// both only when the main camera has no parent, so otherwise they must already be assigned
    /// before Awake reads camMain.
    /// </summary>
    public Transform camTrans;
    public Transform camMain;
    public Camera cam;

    #region Camera
    public Vector3 testPos = Vector3.zero;
    public float c_moveSpeed = 100f;
    public float c_rotSpeed = 1f;
    /// <summary>
    /// Pitch in degrees, applied as the camera's local x rotation; the ship-focus paths clamp it to
    /// c_MinVertical..c_MaxVertical, -30..20 by default.
    /// </summary>
    public float c_vertical = 2f;
    public float c_MaxVertical = 20;
    public float c_MinVertical = -30;
    public int c_state;
    /// <summary>
    /// Yaw in degrees, applied as camTrans's y rotation in ship focus.
    /// </summary>
    public float c_rotY;
    public float test1;
    public float test2;

    /// <summary>
    /// Distance from the ruler, 0..2500, used only to turn into a pitch in GetDistanceCameraAngle.
    /// </summary>
    public float targetDis = 1000f;
    /// <summary>
    /// normalFOV is used in the two ship-orbit states; the zoomed CamOnCam state moves the FOV
    /// between maxFieldOfView and m_minFieldOfView. The near plane is moved between MinNearPlane
    /// and MaxNearPlane the same way.
    /// </summary>
    public float normalFOV = 35;
    public float maxFieldOfView = 35f;
    public float minFieldOfView = 20f;
    public float MaxNearPlane = 3f;
    public float MinNearPlane = 0.5f;
    /// <summary>
    /// SetCameraSensitive keeps both drag sensitivities above zero; SensitiveZoom scales the pinch
    /// zoom speed.
    /// </summary>
    public float SensitiveX = 5f;
    public float SensitiveY = 5f;
    public float SensitiveZoom = 5f;

    /// <summary>
    /// Alpha of the zoom overlay, kept in 0..1: it rises 3.5 per second in CamOnCam (about 0.29 s
    /// to full) and falls at the same rate in the other states.
    /// </summary>
    private float _zoomGroupAlpha = 0f;
    public CanvasGroup[] ZoomGroup;
    public RectTransform[] Zoomers;
    public RectTransform Director;
    public RectTransform ShipDirector;

    /// <summary>
    /// Last position per finger, indexed by the finger id itself, so the code needs finger ids
    /// below 10. touchesID holds the ids of the two fingers being tracked, slot 0 being the one
    /// that rotates.
    /// </summary>
    private Vector3[] lastTouch = new Vector3[10];
    private int[] touchesID = new int[2];
    /// <summary>
    /// Last FOV passed to OnFovChanged, so the event is raised only when the FOV really changes.
    /// </summary>
    private float _lastFOV = 0;
    /// <summary>
    /// Starts true, so Awake hides and locks the cursor; Left Alt toggles it in ship focus.
    /// </summary>
    private bool _hideMouse = true;
    private bool _cameraLimit;
    private bool isZoom;
    public Text touchText;

    private Vector2 oldPos = Vector2.zero;
    private Vector2 oldPos2 = Vector2.zero;
    private Vector2 nowPos = Vector2.zero;
    private Vector2 lastPos = Vector2.zero;
    private Vector3 _lastTargeted = Vector3.zero;
    private Vector3 _TargetShift = Vector3.zero;

    public float snapTimer = 2f;
    public UnityEngine.UI.Text RangeText;

    /// <summary>
    /// Chosen from zoomValue in CalculateZoomValue: far orbit in the lowest third, near orbit in
    /// the middle third, and CamOnCam in the top third, reachable only while _NearCam is set.
    /// </summary>
    public enum CamStateType
    {
        CamOnshipFar,
        CamOnshipNear,
        CamOnCam
    }

    public enum CameraFoucsingTarget
    {
        SurfaceShip,
        Plane,
        Bullet
    }

    private string _outRangeText;

    /// <summary>
    /// Thresholds that split zoomValue (0..1) into the three states; each state rescales its third
    /// back to 0..1 as cw_ZoomValue.
    /// </summary>
    private float Ratefar = 1f / 3f;
    private float Ratenearorcam = 2f / 3f;
    /// <summary>
    /// In CamOnCam, auto-aim is turned off with a message when the aim point is within this
    /// distance of the observer.
    /// </summary>
    private float OpenCamMaxDis = 150f;
    /// <summary>
    /// Working copy of minFieldOfView that ZoomValuePropertyUpdate can lower without touching the
    /// inspector value.
    /// </summary>
    private float m_minFieldOfView;

    public RulerControl ruler;
    /// <summary>
    /// Overall zoom, 0..1, changed by a two-finger pinch and clamped there; CalculateZoomValue may
    /// also pull it to 2/3.
    /// </summary>
    public float zoomValue = 0;
    /// <summary>
    /// Set by MovePathValue in the far state and to -cos(localAngle) in the near state; it weights
    /// the camera distance between minDis and maxDis.
    /// </summary>
    public float circleValue;
    /// <summary>
    /// While true, CalculateZoomValue takes the pitch from ruler_Vertical and stops pushing the
    /// shot distance to the ruler; any drag clears it.
    /// </summary>
    public bool rulerMode;
    public float ruler_Vertical;
    /// <summary>
    /// zoomValue rescaled to 0..1 within the current state's third of the range.
    /// </summary>
    public float cw_ZoomValue;
    public CamStateType CurCamState;
    public float minDis;
    public float maxDis;
    /// <summary>
    /// Yaw gap between the camera and the locked target's bearing, wrapped to -180..180, kept so
    /// that a lock does not jump the view and drags still work while locked.
    /// </summary>
    public float camOffset;

    public CameraFoucsingTarget CamFocus;

    /// <summary>
    /// Sort key for auto-aim: CompareTo orders by ascending Dis and returns 0 for equal distances.
    /// </summary>
    private class ShipAimDis : IComparable<ShipAimDis>
    {
        public float Dis;
        public Wars_ShipLocalValue ShipInfo;

        public int CompareTo(ShipAimDis p)
        {
            int result = 0;
            if (Dis == p.Dis)
            {
                result = 0;
            }
            else if (Dis > p.Dis)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// Point on the water the player aims at, rebuilt in CalculateZoomValue each frame.
    /// </summary>
    public Vector3 _TargetPoint = Vector3.zero;
    /// <summary>
    /// Set by ChangeZoom; it decides whether CalculateZoomValue may enter CamOnCam.
    /// </summary>
    private bool _NearCam = false;

    private Vector3 pointer = Vector3.zero;
    public Wars_ShipLocalValue LockedTarget;
    public bool IsCamtoNear
    {
        get { return _NearCam; }
    }

    public bool IsAutoAim = false;
    public bool IsAutoToShowMakerHp = false;

    /// <summary>
    /// Enemies currently eligible for auto-aim, keyed by seatID so a ship appears at most once.
    /// </summary>
    private Dictionary<int, ShipAimDis> AllInEyeEnimyList = new Dictionary<int, ShipAimDis>();

    private float FlyTime = 0;
    public bool SetZoom = true;

    public Vector3 ship_TransPos;
    public Vector3 ship_TransRot;
    public Vector3 ship_CamPos;
    public Vector3 ship_CamRot;

    public Vector3 TransPos;
    public Vector3 TransRot;
    public Vector3 CamPos;
    public Vector3 CamRot;

    /// <summary>
    /// Seconds over which auto-aim blends the camera toward the target.
    /// </summary>
    private float AllTime = 3f;

    /// <summary>
    /// Last observer seen by LateUpdate, used to notice when the watched ship changes.
    /// </summary>
    private Wars_ShipLocalValue lastPlayerShip;
    private List<Wars_ShipLocalValue> EmyList;
    private List<Wars_ShipLocalValue> MyTeamList;

    private CheckLookAround.FingerMoveType m_FingerMovetype;
    private Vector3 moveCamPos;
    /// <summary>
    /// _getLockedTarget is the manual lock read from TargetingSystem; AutoLockedTarget is the ship
    /// chosen by SetAutoLockAim.
    /// </summary>
    private Wars_ShipLocalValue _getLockedTarget;
    private Wars_ShipLocalValue AutoLockedTarget;

    private bool MapOpenState;
    #endregion Camera

    private Rigidbody m_Rigidbody;
    private float TimeDel = 0.0f;
    private int count;
    private float UpAngle;
    private float ForWordAngle;

    public MouseDownReponse OnMouseDown;

    /// <summary>
    /// Parent of Director, looked up on the first ZoomerEffect call.
    /// </summary>
    private Transform DirectorParent;
    /// <summary>
    /// Team ships seen sunk; they are removed from MyTeamList each time SetTeamPlayerCutChoose
    /// runs.
    /// </summary>
    private List<Wars_ShipLocalValue> SunkShipList;
    /// <summary>
    /// Index into MyTeamList of the ship being watched while cycling.
    /// </summary>
    private int CurrentViewID = 0;

    public static CameraFovChanged OnFovChanged;

    private void Awake()
    {
        // Set first so that the static SetCameraSensitive call a few lines below reaches this
        // instance.
        _ins = this;

        m_minFieldOfView = minFieldOfView;

        CurCamState = CamStateType.CamOnshipFar;

        try
        {
            // Localized out-of-range hint; if the lookup throws, an error is logged and the field
            // stays null.
            _outRangeText = Wars_Values.stringsDic[692];
        }
        catch
        {
            Debug.LogError("_outRangeText is missing !");
        }

        if (Camera.main.transform.parent == null)
        {
            // Builds the rig: a new pivot with the main camera under it, 3 up, 30 back and pitched
            // 2 degrees down.
            camTrans = new GameObject("CamTrans").transform;
            camMain = Camera.main.transform;

            Camera.main.transform.parent = camTrans;
            Camera.main.transform.localPosition = new Vector3(0, 3, -30);
            Camera.main.transform.localEulerAngles = new Vector3(2, 0, 0);
        }

        // Both axes read the same stored preference; a missing key reads as 0, which
        // SetCameraSensitive raises to 0.01.
        SetCameraSensitive(PlayerPrefs.GetFloat("NFLSensitivity"), PlayerPrefs.GetFloat("NFLSensitivity"));

        cam = camMain.GetComponent<Camera>();

        // TouchInputSystem must exist before RegisterTouchInput, which assigns its callbacks.
        if (gameObject.GetComponent<TouchInputSystem>() == null)
        {
            gameObject.AddComponent<TouchInputSystem>();
        }

        RegisterTouchInput();

        if (gameObject.GetComponent<ControlStatus>() == null)
        {
            gameObject.AddComponent<ControlStatus>();
        }

        if (CutShipLeftBtn != null)
        {
            UGUIListener.Get(CutShipLeftBtn.gameObject).onClick = ChangeLeftCutShipPanel;
        }

        if (CutShipRightBtn != null)
        {
            UGUIListener.Get(CutShipRightBtn.gameObject).onClick = ChangeRightCutShipPanel;
        }

        // Applies the starting cursor state from _hideMouse.
        CheckHideMouse();

        // Removed again in OnDestroy so a destroyed camera is not called.
        EventClass.OnBattleAircraftPanelOpen += AircraftPanelOpen;
    }

    public static void SetCameraSensitive(float x, float y)
    {
        // Does nothing until Awake has set _ins; non-positive values become 0.01, so drags never
        // freeze or invert.
        if (_ins == null) return;

        if (x <= 0f) x = 0.01f;
        if (y <= 0f) y = 0.01f;

        _ins.SensitiveX = x;
        _ins.SensitiveY = y;
    }

    public void SetCRotYValue()
    {
        // Resets yaw and pitch through _ins rather than this.
        _ins.c_rotY =  0;
        _ins.c_vertical = 0;
    }

    /// <summary>
    /// Clears the static points and handlers and gives the cursor back, since a locked, hidden
    /// cursor would otherwise outlive the battle.
    /// </summary>
    private void OnDestroy()
    {
        CameraFocusPoint = Vector3.zero;
        CameraPosition = Vector3.zero;
        UnRegisterTouchInput();
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        if (CutShipLeftBtn != null)
        {
            UGUIListener.Get(CutShipLeftBtn.gameObject).onClick = null;
        }

        if (CutShipRightBtn != null)
        {
            UGUIListener.Get(CutShipRightBtn.gameObject).onClick = null;
        }

        // Clears every subscriber at once, since the event is static.
        OnFovChanged = null;

        if (_ins == null)
        {
            _ins = null;
        }

        EventClass.OnBattleAircraftPanelOpen -= AircraftPanelOpen;
    }

    private void RegisterTouchInput()
    {
        // Plain assignment replaces whatever handlers the input system had before.
        gameObject.GetComponent<TouchInputSystem>().OnTouchMove = _receiveMouseMoving;
        gameObject.GetComponent<TouchInputSystem>().OnTouchUp = _receiveMouseUp;
        gameObject.GetComponent<TouchInputSystem>().OnTouchDown = _receiveMouseDown;
    }

    private void UnRegisterTouchInput()
    {
        gameObject.GetComponent<TouchInputSystem>().OnTouchMove = null;
        gameObject.GetComponent<TouchInputSystem>().OnTouchUp = null;
        gameObject.GetComponent<TouchInputSystem>().OnTouchDown = null;
    }

    /// <summary>
    /// Registers the touch input for tutorial.
    /// </summary>
    private void RegisterTouchInputForTutorial()
    {
        if (gameObject.GetComponent<TouchInputSystem>() != null)
        {
            gameObject.GetComponent<TouchInputSystem>().OnTouchMove = _receiveMouseMovingForTutorial;
            gameObject.GetComponent<TouchInputSystem>().OnTouchUp = _receiveMouseUp;
            gameObject.GetComponent<TouchInputSystem>().OnTouchDown = _receiveMouseDown;
        }
    }

    /// <summary>
    /// Unregisters the touch input for tutorial.
    /// </summary>
    private void UnRegisterTouchInputForTutorial()
    {
        if (gameObject.GetComponent<TouchInputSystem>() != null)
        {
            gameObject.GetComponent<TouchInputSystem>().OnTouchMove = null;
            gameObject.GetComponent<TouchInputSystem>().OnTouchUp = null;
            gameObject.GetComponent<TouchInputSystem>().OnTouchDown = null;
            // Resetting the finger count keeps a finger held during unregistering from being
            // counted when input is registered again.
            touched = 0;
        }
    }

    /// <summary>
    /// Uses += so these handlers are added next to any already assigned; the matching unregister
    /// sets the callbacks to null, which drops all of them.
    /// </summary>
    private void RegisterTouchInputLimitForTutorial()
    {
        if (gameObject.GetComponent<TouchInputSystem>() != null)
        {
            gameObject.GetComponent<TouchInputSystem>().OnTouchMove += _receiveMouseMovingLimitForTutorial;
            gameObject.GetComponent<TouchInputSystem>().OnTouchUp += _receiveMouseUp;
            gameObject.GetComponent<TouchInputSystem>().OnTouchDown += _receiveMouseDown;
        }
    }

    private void UnRegisterTouchInputLimitForTutorial()
    {
        if (gameObject.GetComponent<TouchInputSystem>() != null)
        {
            gameObject.GetComponent<TouchInputSystem>().OnTouchMove = null;
            gameObject.GetComponent<TouchInputSystem>().OnTouchUp = null;
            gameObject.GetComponent<TouchInputSystem>().OnTouchDown = null;
            touched = 0;
        }
    }

    public void StartCameraRotate()
    {
        RegisterTouchInputForTutorial();
    }

    public void StopCameraRotate()
    {
        UnRegisterTouchInputForTutorial();
    }

    /// <summary>
    /// Stores which drag direction the tutorial allows before hooking up the limited move handler.
    /// </summary>
    public void StartCameraRotateLimit(CheckLookAround.FingerMoveType m_FingerMovetype)
    {
        this.m_FingerMovetype = m_FingerMovetype;
        RegisterTouchInputLimitForTutorial();
    }

    /// <summary>
    /// Static entry point; does nothing before Awake.
    /// </summary>
    public static void ChangingCameraZoom(bool zoom)
    {
        if (_ins == null) return;
        _ins.ChangeZoom(zoom);
    }

    /// <summary>
    /// Switches between the orbit and zoomed camera while trying to keep the same spot on the water
    /// in view. If the camera looks down, it finds where the view ray meets the water, lets
    /// CalculateZoomValue rebuild ship_CamPos for the new state, then sets the pitch so the camera
    /// at its new place points at that spot. For example, a camera 30 above the water and pitched
    /// 30 degrees meets the water 60 along its view ray.
    /// </summary>
    public void ChangeZoom(bool zoom)
    {
        _NearCam = zoom;
        if (cam.transform.eulerAngles.x > 0 && cam.transform.eulerAngles.x <= 180)
        {
            // Distance along the ray is height above the water divided by sin(pitch).
            var lineFocusPoint = cam.transform.position + (cam.transform.position.y - OceanControlSystem.waveHeight) / (Mathf.Sin(cam.transform.eulerAngles.x * Mathf.Deg2Rad)) * cam.transform.forward;
            CalculateZoomValue(ref zoomValue);

            var newCamPos = camTrans.TransformPoint(ship_CamPos);

            // asin(height / distance) gives the pitch that looks from the new position down to the
            // same water point.
            c_vertical = Mathf.Asin((newCamPos.y - OceanControlSystem.waveHeight) / Vector3.Distance(newCamPos, lineFocusPoint)) * Mathf.Rad2Deg;
        }
        else
        {
            // Level or upward view: keeps the current pitch, turned into a signed angle, so 350
            // becomes -10.
            c_vertical = cam.transform.eulerAngles.x;
            if (c_vertical >= 180)
            {
                c_vertical -= 360;
            }
        }
    }

    public void StopCameraRotateLimit()
    {
        UnRegisterTouchInputLimitForTutorial();
    }

    /// <summary>
    /// Runs after the frame's Update calls, so the rig follows ships already moved this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
        {
            if (UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").GetMapOpenState())
            {
                MapOpenState = true;
            }
            else
            {
                MapOpenState = false;
            }
        }

        // With no observer the rig is not moved; both shared points just follow the camera.
        if (NFLSceneManager.observer == null)
        {
            if (cam == null)
            {
                return;
            }
            CameraFocusPoint = CameraPosition = cam.transform.position;
            return;
        }

        // When the watched ship changes, the yaw snaps to its heading, except during a tutorial.
        if (lastPlayerShip != NFLSceneManager.observer)
        {
            lastPlayerShip = NFLSceneManager.observer;
            if (lastPlayerShip != null && TutorialPlayer.Tutorial == null)
            {
                c_rotY = lastPlayerShip.transform.eulerAngles.y;
            }
        }

        switch (CamFocus)
        {
            case CameraFoucsingTarget.SurfaceShip:
                if (Input.GetKeyDown(KeyCode.LeftAlt))
                {
                    _hideMouse = !_hideMouse;
                    CheckHideMouse();
                }

                // Rebuilds the ship_* pose fields before they are applied below.
                CalculateZoomValue(ref zoomValue);

                camTrans.position = ship_TransPos;
                camTrans.eulerAngles = ship_TransRot;

                cam.transform.localPosition = ship_CamPos;
                cam.transform.localEulerAngles = ship_CamRot;

                // The aiming pivot is the camera's ground position at y 0.
                NFLSceneManager.player.aimingPivot = new Vector3(cam.transform.position.x, 0, cam.transform.position.z);
                CameraPosition = new Vector3(cam.transform.position.x, OceanControlSystem.waveHeight, cam.transform.position.z);
                CameraFocusPoint = NFLSceneManager.player.transform.position;
                break;
            case CameraFoucsingTarget.Plane:
                // The aircraft view needs a free cursor, so a hidden or locked one is released.
                if (!Cursor.visible)
                {
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
                }

                PlaneCamera();

                camTrans.position = TransPos;
                camTrans.eulerAngles = TransRot;

                cam.transform.localPosition = CamPos;
                cam.transform.localEulerAngles = CamRot;

                CameraFocusPoint = TransPos;
                break;
            case CameraFoucsingTarget.Bullet:
                // Bullet focus leaves the rig where it is.
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restarts the auto-aim blend and tells the targeting system to update its range state.
    /// </summary>
    public void ResetTime()
    {
        this.TimeDel = 0f;
        TargetingSystem.SetIsOverRange();
    }

    /// <summary>
    /// Core of the ship camera. It picks the state from zoomValue, finds the aim point (from
    /// auto-aim or from where the view meets the water), sets the player's shoot distance and
    /// facing, applies locks, the ruler and pitch limits, then builds ship_TransPos, ship_CamPos,
    /// near plane and FOV for the state. Examples: zoomValue 0.5 gives the near orbit; 0.8 without
    /// _NearCam is pulled back to 2/3 and stays near; 0.5 with _NearCam is raised to 2/3 and enters
    /// CamOnCam.
    /// </summary>
    public void CalculateZoomValue(ref float zoomValue)
    {
        if (IsCamtoNear == false)
        {
            if (zoomValue <= Ratefar)
            {
                CurCamState = CamStateType.CamOnshipFar;
            }
            else if (zoomValue <= Ratenearorcam)
            {
                CurCamState = CamStateType.CamOnshipNear;
            }
            else
            {
                zoomValue = Ratenearorcam;
                CurCamState = CamStateType.CamOnshipNear;
            }
        }
        else
        {
            if (zoomValue <= Ratenearorcam)
            {
                zoomValue = Ratenearorcam;
            }
            CurCamState = CamStateType.CamOnCam;
        }

        if (camMain == null)
        {
            camMain = Camera.main.transform;
        }

        if (NFLSceneManager.player != null)
        {
            float tDis;

            if (IsAutoAim == true)
            {
                if (AutoLockedTarget != null)
                {
                    // A sunk, unmarkable or hidden target ends auto-aim and leaves the list; the
                    // method returns at once, so the pose fields keep last frame's values.
                    if (AutoLockedTarget.sunk == true || AutoLockedTarget.IsMarkerableByPlayer == false || AutoLockedTarget.isShipVisible == false)
                    {
                        if (AllInEyeEnimyList.ContainsKey(AutoLockedTarget.seatID))
                        {
                            AllInEyeEnimyList.Remove(AutoLockedTarget.seatID);
                        }
                        IsAutoAim = false;
                        AutoLockedTarget = null;
                        TargetingSystem.SetIsOverRangeMax();
                        return;
                    }
                }

                if (AllInEyeEnimyList.Count <= 0)
                {
                    IsAutoAim = false;
                    return;
                }

                // Auto-aim takes its point from the targeting system's lead prediction.
                _TargetPoint = TargetingSystem.GetPreAimPosition();
            }
            else
            {
                // Looking down: the aim point is where the view ray meets the water, at height /
                // sin(pitch) along it. Example: camera 20 above the water, pitch 10 degrees, sin
                // about 0.174, so about 115 ahead.
                if (c_vertical > 0)
                {
                    tDis = (cam.transform.position.y - OceanControlSystem.waveHeight) / Mathf.Sin(Mathf.Abs(c_vertical) * Mathf.Deg2Rad);
                    _TargetPoint = cam.transform.forward * tDis + cam.transform.position;
                    _TargetPoint.y = OceanControlSystem.waveHeight;
                }
                else
                {
                    // Level or upward: there is no water hit, so the aim point is 50 ahead of the
                    // player along the flattened view direction.
                    _TargetPoint = cam.transform.forward;
                    _TargetPoint.y = 0;
                    _TargetPoint = NFLSceneManager.player.transform.position + _TargetPoint * 50;
                    _TargetPoint.y = OceanControlSystem.waveHeight;
                }
            }

            // If the targeting system gives an assist range, that replaces the measured distance.
            if (!TargetingSystem.GetAssistRange(out tDis))
            {
                tDis = Vector3.Distance(_TargetPoint, NFLSceneManager.player.transform.position);
            }

            // shootAngle receives a distance, clamped to 50..50 times DistanceRate.
            NFLSceneManager.player.shootAngle = Mathf.Clamp(tDis, 50, 50 * Wars_Values.DistanceRate);

            // Bearing from the player to the aim point: atan2(dx, dz), so 0 is +z and 90 is +x;
            // negatives move into 0..360, e.g. -90 becomes 270.
            NFLSceneManager.player.faceAngle = Mathf.Atan2(_TargetPoint.x - NFLSceneManager.player.transform.position.x, _TargetPoint.z - NFLSceneManager.player.transform.position.z) * Mathf.Rad2Deg;
            if (NFLSceneManager.player.faceAngle < 0)
            {
                NFLSceneManager.player.faceAngle += 360;
            }

            float nowTargetingDis = Vector3.Distance(_TargetPoint, NFLSceneManager.observer.transform.position);
            if (IsAutoAim == true && IsCamtoNear == true && nowTargetingDis <= OpenCamMaxDis)
            {
                ErrorMessage.Instance.SetErrorMsg(Wars_Values.stringsDic[15014]);
                IsAutoAim = false;
                return;
            }

            if (IsAutoAim == true)
            {
                // Auto-aim pitch looks from the camera height down to the aim point; the yaw comes
                // from the observer toward it, and no offset is kept.
                c_vertical = Mathf.Asin((cam.transform.position.y - OceanControlSystem.waveHeight) / nowTargetingDis) * Mathf.Rad2Deg;
                c_rotY = CommonFunc.GetTargetAngle(NFLSceneManager.observer.transform.position, _TargetPoint);
                camOffset = 0;
            }
            // After a ruler drag the pitch is the ruler's until the view is turned by hand.
            if (rulerMode)
            {
                c_vertical = ruler_Vertical;
            }
            if (c_vertical < c_MinVertical)
            {
                c_vertical = c_MinVertical;
            }
            else if (c_vertical > c_MaxVertical)
            {
                c_vertical = c_MaxVertical;
            }

            if (ruler != null && !rulerMode)
            {
                // The ruler shows shot distance as a fraction of 2500, the same scale
                // DistanceToCameraAngle uses; it is left alone while it sets the aim.
                ruler.SetRulerValue(tDis / 2500f);
            }

            var gunRange = 0f;
            // While spectating another ship, the range hint is hidden and gunRange is set to -1,
            // which skips the in-range check below.
            if (NFLSceneManager.observer != NFLSceneManager.player)
            {
                gunRange = -1;
                RangeText.gameObject.SetActive(false);
            }
            else
            {
                gunRange = WeaponControl.GetPlayerCurrentGunRange();
            }

            // The hint shows when the shot distance reaches the gun range; its text is set only
            // when it is switched on.
            if (RangeText != null && gunRange != -1)
            {
                if (NFLSceneManager.player.shootAngle < gunRange)
                {
                    if (RangeText.gameObject.activeSelf)
                    {
                        RangeText.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!RangeText.gameObject.activeSelf)
                    {
                        RangeText.gameObject.SetActive(true);
                        RangeText.text = _outRangeText;
                    }
                }
            }

            if (!IsAutoAim)
            {
                // Without auto-aim, a manual lock from the targeting system turns the yaw to
                // follow that ship.
                _getLockedTarget = TargetingSystem.GetLockedTarget();
                SetLockType(_getLockedTarget);
            }

            if (!IsAutoAim)
            {
                ship_TransRot = new Vector3(0, c_rotY, 0);
                ship_CamRot = new Vector3(c_vertical, 0, 0);
            }
            else
            {
                // Auto-aim blends from the current angles to the goal with LerpAngle at TimeDel /
                // AllTime; with AllTime 3, after 1.5 s the view is halfway, and after 3 s it takes
                // the goal outright.
                TimeDel += Time.deltaTime;
                if (TimeDel < AllTime)
                {
                    ship_TransRot = new Vector3(0, Mathf.LerpAngle(camTrans.localEulerAngles.y, c_rotY, TimeDel / AllTime), 0);
                    ship_CamRot = new Vector3(Mathf.LerpAngle(camMain.localEulerAngles.x, c_vertical, TimeDel / AllTime), 0, 0);
                }
                else
                {
                    ship_TransRot = new Vector3(0, c_rotY, 0);
                    ship_CamRot = new Vector3(c_vertical, 0, 0);
                }
            }
        }

        if (NFLSceneManager.observer != null)
        {
            if (NFLSceneManager.observer.sunk == true)
            {
                // A sunk observer forces the widest far orbit.
                zoomValue = 0;
            }

            // Ship heading minus camera yaw; at 0 the camera looks the way the ship points, at 90
            // it sees the ship side-on.
            localAngle = NFLSceneManager.observer.transform.eulerAngles.y - camTrans.localEulerAngles.y;

            switch (CurCamState)
            {
                case CamStateType.CamOnshipFar:
                    // Far orbit: circleValue is 1 fore or aft and 0 broadside, and cw_ZoomValue is
                    // zoomValue times 3.
                    MovePathValue();
                    cw_ZoomValue = zoomValue / Ratefar;

                    // Near plane goes from MaxNearPlane at cw 0 to MinNearPlane at cw 1; with the
                    // defaults, cw 0.5 gives 1.75.
                    cam.nearClipPlane = (MaxNearPlane - MinNearPlane) * (1 - cw_ZoomValue) + MinNearPlane;

                    // The pivot slides forward as zoom rises and the view turns broadside, and
                    // sideways by sin(2a) with the sign of cos(a), so it moves toward the side
                    // being viewed.
                    ship_TransPos = NFLSceneManager.observer.transform.position + (NFLSceneManager.observer.transform.forward * (1 - circleValue) * cw_ZoomValue * NFLSceneManager.observer.shipData.cw_forwardShift + cw_ZoomValue * Mathf.Sin(localAngle * 2 * Mathf.Deg2Rad) * Mathf.Sign(Mathf.Cos(localAngle * Mathf.Deg2Rad)) * camTrans.right * NFLSceneManager.observer.shipData.cw_leftShift);

                    // Each distance blends from its far value at cw 0 to its zoomed value at cw 1.
                    minDis = (NFLSceneManager.observer.shipData.cw_minDis - NFLSceneManager.observer.shipData.cw_minDisZoom) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cw_minDisZoom;
                    maxDis = (NFLSceneManager.observer.shipData.cw_maxDis - NFLSceneManager.observer.shipData.cw_maxDisZoom) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cw_maxDisZoom;

                    float tHeight = (NFLSceneManager.observer.shipData.cw_Height - NFLSceneManager.observer.shipData.cw_HeightZoom) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cw_HeightZoom + NFLSceneManager.observer.shipData.cw_HeightAngleShift * c_vertical;
                    // The camera sits minDis back when broadside and maxDis back when fore or aft;
                    // height rises with pitch and is kept at 3 or more.
                    ship_CamPos = new Vector3(0, Mathf.Clamp(tHeight, 3, tHeight), -1 * (minDis + circleValue * (maxDis - minDis)));

                    if (cam.fieldOfView != normalFOV)
                    {
                        cam.fieldOfView = normalFOV;

                        if (cam.fieldOfView != _lastFOV)
                        {
                            _lastFOV = cam.fieldOfView;
                            if (OnFovChanged != null)
                            {
                                OnFovChanged(_lastFOV);
                            }
                        }
                    }

                    break;
                case CamStateType.CamOnshipNear:
                    // circleValue is -cos(localAngle): 1 when the camera faces the bow head-on and
                    // -1 when it is directly astern.
                    circleValue = Mathf.Cos(localAngle * Mathf.Deg2Rad) * -1;
                    // Near orbit: cw_ZoomValue is (zoomValue - 1/3) times 3, so 0.5 gives 0.5.
                    var pathValue = GetMovePathValue();
                    cw_ZoomValue = (zoomValue - Ratefar) / Ratefar;

                    // Only the upper half of the near-plane range is used here: MinNearPlane plus
                    // half the range at cw 0, down to MinNearPlane at cw 1.
                    cam.nearClipPlane = (MaxNearPlane - MinNearPlane) * (0.5f - cw_ZoomValue * 0.5f) + MinNearPlane;

                    // The forward and downward nudges below apply only when both sign and cos(2a)
                    // are non-negative, i.e. within 45 degrees of localAngle 0.
                    var sign = Mathf.Sign(Mathf.Cos(localAngle * Mathf.Deg2Rad));
                    var cos2out = Mathf.Cos(localAngle * 2 * Mathf.Deg2Rad);
                    minDis = (NFLSceneManager.observer.shipData.cw_minDisZoom - NFLSceneManager.observer.shipData.cb_minDis) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cb_minDis;
                    maxDis = (NFLSceneManager.observer.shipData.cw_maxDisZoom - NFLSceneManager.observer.shipData.cb_maxDis) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cb_maxDis;

                    ship_TransPos = NFLSceneManager.observer.transform.position +
                                    (NFLSceneManager.observer.transform.forward *
                                        ((((NFLSceneManager.observer.shipData.cw_forwardShift - NFLSceneManager.observer.shipData.cb_forwardShift) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cb_forwardShift) * (1 - CalPathValue()))
                                            + (sign >= 0f && cos2out >= 0f ? cos2out * cw_ZoomValue * NFLSceneManager.observer.shipData.cb_forwardMove + cos2out * NFLSceneManager.observer.shipData.cb_forwardShift : 0f))
                                            + Mathf.Sin(localAngle * 2 * Mathf.Deg2Rad) * Mathf.Sign(Mathf.Cos(localAngle * Mathf.Deg2Rad)) * camTrans.right * (((NFLSceneManager.observer.shipData.cw_leftShift - NFLSceneManager.observer.shipData.cb_leftShift) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cb_leftShift))
                                            + (sign >= 0f && cos2out >= 0f ? cos2out * cw_ZoomValue * NFLSceneManager.observer.transform.up * NFLSceneManager.observer.shipData.cb_UpMove * -1f : Vector3.zero));

                    // For circleValue 0..1 the distance blends between minDis and maxDis by the
                    // path value; below 0 it shrinks as minDis times (circleValue + 1), reaching 0
                    // at -1.
                    ship_CamPos = new Vector3(0, (Mathf.Clamp(NFLSceneManager.observer.shipData.cw_HeightZoom, 3, NFLSceneManager.observer.shipData.cw_HeightZoom) - NFLSceneManager.observer.shipData.cb_HeightShift) * (1 - cw_ZoomValue) + NFLSceneManager.observer.shipData.cb_HeightShift, -1 * (circleValue >= 0 ? (minDis + pathValue * (maxDis - minDis)) : minDis * (circleValue + 1)));

                    if (cam.fieldOfView != normalFOV)
                    {
                        cam.fieldOfView = normalFOV;

                        if (cam.fieldOfView != _lastFOV)
                        {
                            _lastFOV = cam.fieldOfView;
                            if (OnFovChanged != null)
                            {
                                OnFovChanged(_lastFOV);
                            }
                        }
                    }

                    break;
                case CamStateType.CamOnCam:
                    // Zoomed view: cw_ZoomValue is (zoomValue - 2/3) times 3, 0..1. The pivot sits
                    // on the ship and height and radius blend from the ship's min to max values;
                    // here z is positive, not negative as in the orbit states.
                    cw_ZoomValue = (zoomValue - Ratenearorcam) / Ratefar;

                    cam.nearClipPlane = MaxNearPlane;

                    ship_TransPos = NFLSceneManager.observer.transform.position;

                    moveCamPos.x = 0;
                    moveCamPos.y = (NFLSceneManager.observer.shipData.zoom_MaxHeight - NFLSceneManager.observer.shipData.zoom_MinHeight) * cw_ZoomValue + NFLSceneManager.observer.shipData.zoom_MinHeight;
                    moveCamPos.z = (NFLSceneManager.observer.shipData.zoom_MaxRadius - NFLSceneManager.observer.shipData.zoom_MinRadius) * cw_ZoomValue + NFLSceneManager.observer.shipData.zoom_MinRadius;
                    ship_CamPos = moveCamPos;

                    // FOV narrows from maxFieldOfView at cw 0 to m_minFieldOfView at cw 1; with 35
                    // and 20, cw 0.5 gives 27.5.
                    cam.fieldOfView = (maxFieldOfView - m_minFieldOfView) * (1 - cw_ZoomValue) + m_minFieldOfView;

                    if (cam.fieldOfView != _lastFOV)
                    {
                        _lastFOV = cam.fieldOfView;
                        if (OnFovChanged != null)
                        {
                            OnFovChanged(_lastFOV);
                        }
                    }

                    ZoomerEffect(cw_ZoomValue);

                    break;
            }

            // Keeps the camera at least 2.5 above the wave crest by raising the pivot, not the
            // local offset.
            if ((ship_CamPos.y + ship_TransPos.y) < (OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude + 2.5f))
            {
                ship_TransPos.y = (OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude + 2.5f) - ship_CamPos.y;
            }
        }

        if (CurCamState != CamStateType.CamOnCam)
        {
            // Outside CamOnCam the zoom overlay fades out and is switched off once fully clear.
            if (_zoomGroupAlpha > 0)
            {
                _zoomGroupAlpha -= Time.deltaTime * 3.5f;
                if (_zoomGroupAlpha <= 0)
                {
                    _zoomGroupAlpha = 0;
                }

                for (int i = 0; i < ZoomGroup.Length; i++)
                {
                    ZoomGroup[i].alpha = _zoomGroupAlpha;
                    if (_zoomGroupAlpha <= 0)
                    {
                        ZoomGroup[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the pivot to face -z.
    /// </summary>
    public void ResetCameraParentTrans()
    {
        camTrans.localEulerAngles = new Vector3(0, 180, 0);
    }

    /// <summary>
    /// Drops an auto target that is sunk, unmarkable or hidden. With a target still set, it
    /// advances TimeDel, capped at AllTime, and takes pitch and yaw from ForWordAngle and UpAngle.
    /// </summary>
    public void OpenCamAim()
    {
        if (AutoLockedTarget != null)
        {
            if (AutoLockedTarget.sunk == true || AutoLockedTarget.IsMarkerableByPlayer == false || AutoLockedTarget.isShipVisible == false)
            {
                if (AllInEyeEnimyList.ContainsKey(AutoLockedTarget.seatID))
                {
                    AllInEyeEnimyList.Remove(AutoLockedTarget.seatID);
                }
                IsAutoAim = false;
                AutoLockedTarget = null;
            }
        }

        if (AutoLockedTarget != null)
        {
            if (TimeDel > AllTime)
            {
                TimeDel = AllTime;
            }
            else
            {
                TimeDel += Time.deltaTime;
            }
            c_vertical = ForWordAngle;
            c_rotY = UpAngle;
            camOffset = 0;
        }
    }

    /// <summary>
    /// Refreshes the set of enemies that can be auto-aimed, then picks the next nearest and locks
    /// it. Repeated calls step through the enemies by distance.
    /// </summary>
    public void SetAutoLockAim()
    {
        // The enemy list is fetched only while it is null or empty, then reused.
        if (EmyList == null || EmyList.Count <= 0)
        {
            EmyList = TargetingSystem.GetEnemyPlayerTargetList();
        }

        if (EmyList != null)
        {
            for (int i = 0; i < EmyList.Count; i++)
            {
                // A ship qualifies only if afloat, markable, visible and not hidden behind smoke
                // or terrain; one that fails is taken out of the set.
                if (EmyList[i].sunk == false && EmyList[i].IsMarkerableByPlayer == true && EmyList[i].isShipVisible == true && TargetingSystem.GetTargetMarker(EmyList[i]).IsBlockSmoke == false && TargetingSystem.GetTargetMarker(EmyList[i]).IsBlockByMountin == false)
                {
                    if (!AllInEyeEnimyList.ContainsKey(EmyList[i].seatID))
                    {
                        ShipAimDis tShip = new ShipAimDis();
                        tShip.ShipInfo = EmyList[i];
                        AllInEyeEnimyList.Add(EmyList[i].seatID, tShip);
                    }
                }
                else
                {
                    if (AllInEyeEnimyList.ContainsKey(EmyList[i].seatID))
                    {
                        AllInEyeEnimyList.Remove(EmyList[i].seatID);
                    }
                }
            }
        }

        if (AllInEyeEnimyList.Count <= 0)
        {
            // Nothing to aim at: a message is shown and the current lock is left alone.
            ErrorMessage.Instance.SetErrorMsg(Wars_Values.stringsDic[15013]);
            return;
        }

        CalculateMostSmallDisAim();

        if (AutoLockedTarget != null)
        {
            TargetingSystem.SetLockTarget(AutoLockedTarget);
        }
    }

    public void RemoveShipFromAllInEyeEnimyList(Wars_ShipLocalValue shipinfo)
    {
        if (AllInEyeEnimyList.ContainsKey(shipinfo.seatID))
        {
            AllInEyeEnimyList.Remove(shipinfo.seatID);
        }
    }

    /// <summary>
    /// Sorts the set by distance from the player and steps the auto target forward. Example with A
    /// at 100, B at 200, C at 300: no target gives A, A gives B, C wraps to A, and a target no
    /// longer in the set gives the nearest, A, through the tagSign fallback.
    /// </summary>
    private void CalculateMostSmallDisAim()
    {
        if (AllInEyeEnimyList.Count <= 0) { return; }

        List<ShipAimDis> sortedList = new List<ShipAimDis>();
        foreach (int i in AllInEyeEnimyList.Keys)
        {
            float tDis = Vector3.Distance(NFLSceneManager.player.transform.position, AllInEyeEnimyList[i].ShipInfo.transform.position);
            AllInEyeEnimyList[i].Dis = tDis;
            sortedList.Add(AllInEyeEnimyList[i]);
        }
        sortedList.Sort();

        int count = sortedList.Count;
        int tagSign = 0;

        for (int i = 0; i < count; i++)
        {
            tagSign++;
            if (AutoLockedTarget != null)
            {
                if (AutoLockedTarget.seatID == sortedList[i].ShipInfo.seatID)
                {
                    int nextIndex = i + 1;
                    if (nextIndex >= count)
                    {
                        AutoLockedTarget = sortedList[0].ShipInfo;
                    }
                    else
                    {
                        AutoLockedTarget = sortedList[nextIndex].ShipInfo;
                    }
                    tagSign = 0;
                    break;
                }
            }
            else
            {
                AutoLockedTarget = sortedList[i].ShipInfo;
                tagSign = 0;
                break;
            }
        }

        if (tagSign > 0)
        {
            if (count > 0)
            {
                AutoLockedTarget = sortedList[0].ShipInfo;
            }
        }
    }

    /// <summary>
    /// Keeps the yaw tied to a locked ship. The bearing acos(dir.z) signed by dir.x equals atan2(x,
    /// z). On a new lock, camOffset stores old yaw minus bearing, wrapped to -180..180, so adding
    /// it back leaves the view where it was. While the same ship stays locked, yaw is bearing plus
    /// offset, so the view follows the ship and drags, which move both c_rotY and camOffset, still
    /// count.
    /// </summary>
    private void SetLockType(Wars_ShipLocalValue ship)
    {
        if (ship != null)
        {
            Vector3 tarDir;

            if (LockedTarget != null)
            {
                if (LockedTarget.seatID != ship.seatID)
                {
                    LockedTarget = ship;
                    var tYAngle = c_rotY;
                    tarDir = (ship.transform.position - NFLSceneManager.observer.transform.position).normalized;
                    // Example: old yaw 170, bearing -170, raw offset 340 wraps to -20, and yaw
                    // becomes -190, the same direction as 170.
                    c_rotY = Mathf.Acos(tarDir.z) * Mathf.Rad2Deg * (tarDir.x >= 0 ? 1f : -1f);

                    camOffset = tYAngle - c_rotY;
                    if (camOffset > 180)
                    {
                        camOffset -= 360;
                    }
                    else if (camOffset < -180)
                    {
                        camOffset += 360;
                    }

                    c_rotY += camOffset;
                }
                else
                {
                    tarDir = (ship.transform.position - NFLSceneManager.observer.transform.position).normalized;
                    c_rotY = Mathf.Acos(tarDir.z) * Mathf.Rad2Deg * (tarDir.x >= 0 ? 1f : -1f) + camOffset;
                }
            }
            else
            {
                LockedTarget = ship;
                var tYAngle = c_rotY;
                tarDir = (ship.transform.position - NFLSceneManager.observer.transform.position).normalized;
                c_rotY = Mathf.Acos(tarDir.z) * Mathf.Rad2Deg * (tarDir.x >= 0 ? 1f : -1f);

                camOffset = tYAngle - c_rotY;
                if (camOffset > 180)
                {
                    camOffset -= 360;
                }
                else if (camOffset < -180)
                {
                    camOffset += 360;
                }

                c_rotY += camOffset;
            }
        }
        else
        {
            if (LockedTarget != null)
            {
                LockedTarget = null;
            }
            // With no lock the offset is cleared so it does not carry over to the next lock.
            camOffset = 0;
        }
    }

    /// <summary>
    /// Drives the zoom overlay: the direction indicators show only for the Gunners operate type,
    /// the overlay fades in, and the zoomers scale from 1 at cw 0 to 1.75 at cw 1.
    /// </summary>
    public void ZoomerEffect(float zoomerValue)
    {
        if (DirectorParent == null)
        {
            DirectorParent = Director.parent;
        }

        if (Singleton<CommonFunc>.Instance.GetCurShipOperateType() == OperateType.Gunners)
        {
            if (!DirectorParent.gameObject.activeSelf)
            {
                DirectorParent.gameObject.SetActive(true);
            }
        }
        else
        {
            if (DirectorParent.gameObject.activeSelf)
            {
                DirectorParent.gameObject.SetActive(false);
            }
        }

        if (_zoomGroupAlpha < 1)
        {
            _zoomGroupAlpha += Time.deltaTime * 3.5f;
            if (_zoomGroupAlpha > 1)
            {
                _zoomGroupAlpha = 1;
            }
        }

        for (int i = 0; i < ZoomGroup.Length; i++)
        {
            ZoomGroup[i].alpha = _zoomGroupAlpha;
            if (!ZoomGroup[i].gameObject.activeSelf)
            {
                ZoomGroup[i].gameObject.SetActive(true);
            }
        }

        zoomerValue = (0.75f * zoomerValue) + 1f;
        for (int i = 0; i < Zoomers.Length; i++)
        {
            Zoomers[i].localScale = new Vector3(zoomerValue, zoomerValue, zoomerValue);
        }
        if (DirectorParent.gameObject.activeSelf)
        {
            if (ShipDirector != null && NFLSceneManager.player != null)
            {
                // The indicators turn in screen z by the camera yaw, and the ship one by the yaw
                // relative to the player's heading.
                ShipDirector.eulerAngles = new Vector3(0.0f, 0.0f, camTrans.transform.eulerAngles.y - NFLSceneManager.player.transform.eulerAngles.y);
            }
            if (Director != null)
            {
                Director.eulerAngles = new Vector3(0.0f, 0.0f, camTrans.transform.eulerAngles.y);
            }
        }
    }

    public void DistanceToCameraAngle(float dis)
    {
        // Values outside 0..1 are clamped first.
        dis = Mathf.Clamp01(dis);
        // Maps a 0..1 ruler value to a distance of 0..2500. The pitch from GetDistanceCameraAngle
        // is atan(height / distance), so a value of 0 makes targetDis 0.
        targetDis = dis * 2500f;
        rulerMode = true;
        // Entering ruler mode makes CalculateZoomValue use this pitch until a drag clears it.
        ruler_Vertical = GetDistanceCameraAngle();
    }

    private float GetDistanceCameraAngle()
    {
        // Pitch that looks from the camera height down to targetDis ahead; height 20 and distance
        // 1000 give atan(0.02), about 1.15 degrees.
        return (Mathf.Atan((cam.transform.position.y - OceanControlSystem.waveHeight) / targetDis)) * Mathf.Rad2Deg;
    }

    private void CheckHideMouse()
    {
        if (_hideMouse)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// The single instance used by the static helpers; set in Awake.
    /// </summary>
    public static BattleCamera _ins;
    /// <summary>
    /// Number of tracked fingers, 0..2.
    /// </summary>
    private int touched = 0;
    /// <summary>
    /// Horizontal gap between the two fingers at the last pinch step, the baseline for the next
    /// zoom change.
    /// </summary>
    private float dis;

    private void _receiveMouseDown(int id, int fingerId, Vector3 position, bool isOverUI)
    {
        // Touches starting on UI are ignored. The first finger goes to slot 0; the second to slot
        // 1, which also sets the pinch baseline for both ship and plane zoom. A third finger is
        // ignored.
        if (isOverUI) return;
        if (touched < 1)
        {
            touchesID[touched] = fingerId;
            lastTouch[fingerId] = position;
            touched++;
        }
        else if (touched == 1)
        {
            touchesID[touched] = fingerId;
            lastTouch[fingerId] = position;
            plane_zoomDis = dis = Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x);
            touched++;
        }
    }

    /// <summary>
    /// Turns finger drags into rotation and pinch zoom; it does nothing while the minimap is open.
    /// Only the finger in slot 0 rotates, and only while it is the sole finger, so two fingers zoom
    /// without turning.
    /// </summary>
    private void _receiveMouseMoving(int id, int fingerId, Vector3 position, Vector3 deltaPos, bool isOverUI)
    {
        if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
        {
            if (UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").GetMapOpenState())
            {
                return;
            }
        }
        if (touched <= 0)
            return;

        if (touchesID[0] == fingerId)
        {
            // Uses fixedDeltaTime, so the turn per pixel does not change with frame rate.
            var d = new Vector2(
                (position.x - lastTouch[fingerId].x) * SensitiveX * Time.fixedDeltaTime,
                (position.y - lastTouch[fingerId].y) * SensitiveY * Time.fixedDeltaTime
                );

            switch (CamFocus)
            {
                case CameraFoucsingTarget.SurfaceShip:
                    if (touched == 1)
                    {
                        // Turn speed drops in the zoomed view: the factor is (1 - clamp01((zoom -
                        // 2/3) * 3)) * 0.85 + 0.15, times 0.65, so 0.65 up to zoom 2/3 and about
                        // 0.098 at zoom 1. camOffset moves with yaw so a lock keeps the new gap.
                        c_rotY += d.x * ((1f - Mathf.Clamp01(((zoomValue - Ratenearorcam) / Ratefar))) * 0.85f + 0.15f) * 0.65f;
                        camOffset += d.x * ((1f - Mathf.Clamp01(((zoomValue - Ratenearorcam) / Ratefar))) * 0.85f + 0.15f) * 0.65f;
                        c_vertical -= d.y * ((1f - Mathf.Clamp01(((zoomValue - Ratenearorcam) / Ratefar))) * 0.85f + 0.15f) * 0.65f;
                        // A manual drag ends auto-aim, the hp-marker mode and ruler mode.
                        IsAutoAim = false;
                        IsAutoToShowMakerHp = false;
                        rulerMode = false;

                        if (c_vertical < c_MinVertical)
                        {
                            c_vertical = c_MinVertical;
                        }
                        else if (c_vertical > c_MaxVertical)
                        {
                            c_vertical = c_MaxVertical;
                        }
                    }
                    break;
                case CameraFoucsingTarget.Plane:
                    // Plane rotation is blocked while SetPlaneCamMovable has turned it off.
                    if (!plane_camMovable)
                        break;

                    plane_camRotY += d.x;
                    plane_camRotX -= d.y;
                    break;
                default:
                    break;
            }


            lastTouch[fingerId] = position;
        }
        else if (touchesID[1] == fingerId)
        {
            lastTouch[fingerId] = position;
        }

        // Runs on every move event, but changes zoom only with two fingers down.
        SetZoomValue();
    }

    /// <summary>
    /// Tutorial drag: like the normal one but uses deltaTime, leaves out the 0.65 factor, skips the
    /// minimap check and never zooms.
    /// </summary>
    private void _receiveMouseMovingForTutorial(int id, int fingerId, Vector3 position, Vector3 deltaPos, bool isOverUI)
    {
        if (touched <= 0)
            return;

        if (touchesID[0] == fingerId)
        {
            if (touched == 1)
            {
                var d = new Vector2(
                (position.x - lastTouch[fingerId].x) * SensitiveX * Time.deltaTime * ((1f - Mathf.Clamp01((zoomValue - Ratenearorcam) / Ratefar)) * 0.85f + 0.15f) * 1f,
                (position.y - lastTouch[fingerId].y) * SensitiveY * Time.deltaTime * ((1f - Mathf.Clamp01((zoomValue - Ratenearorcam) / Ratefar)) * 0.85f + 0.15f) * 1f
                );

                c_rotY += d.x;
                camOffset += d.x;
                c_vertical -= d.y;
                rulerMode = false;

                if (c_vertical < c_MinVertical)
                {
                    c_vertical = c_MinVertical;
                }
                else if (c_vertical > c_MaxVertical)
                {
                    c_vertical = c_MaxVertical;
                }
            }

            lastTouch[fingerId] = position;
        }
        else if (touchesID[1] == fingerId)
        {
            lastTouch[fingerId] = position;
        }
    }

    /// <summary>
    /// Tutorial drag that only turns the yaw and only in the allowed direction. A move the wrong
    /// way returns before lastTouch is updated, so the start point stays put until the finger comes
    /// back. The speed uses a fixed 2 instead of SensitiveX.
    /// </summary>
    private void _receiveMouseMovingLimitForTutorial(int id, int fingerId, Vector3 position, Vector3 deltaPos, bool isOverUI)
    {
        if (touched <= 0)
            return;

        if (touchesID[0] == fingerId)
        {
            if (touched == 1)
            {
                switch (m_FingerMovetype)
                {
                    case CheckLookAround.FingerMoveType.Left:
                        if (position.x > lastTouch[fingerId].x)
                        { return; }
                        break;
                    case CheckLookAround.FingerMoveType.Right:
                        if (position.x < lastTouch[fingerId].x)
                        { return; }
                        break;
                    default:
                        break;
                }

                var d = new Vector2(
                    (position.x - lastTouch[fingerId].x) * 2f * Time.deltaTime * ((1f - Mathf.Clamp01(((zoomValue - Ratenearorcam) / Ratefar))) * 0.85f + 0.15f) * 1f,
                    0f
                    );

                c_rotY += d.x;
                camOffset += d.x;
                rulerMode = false;
            }

            lastTouch[fingerId] = position;
        }
        else if (touchesID[1] == fingerId)
        {
            lastTouch[fingerId] = position;
        }
    }

    /// <summary>
    /// Pinch zoom: the change in horizontal finger gap times 0.035, SensitiveZoom and deltaTime.
    /// Example: gap grows 100 px, SensitiveZoom 5, 0.02 s frame gives +0.35. The result is clamped
    /// to 0..1.
    /// </summary>
    private void TouchCheckZoomValue()
    {
        if (touched == 2)
        {
            IsAutoAim = false;
            IsAutoToShowMakerHp = false;
            zoomValue += (Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x) - dis) * 0.035f * SensitiveZoom * Time.deltaTime;
            dis = Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x);
            zoomValue = Mathf.Clamp01(zoomValue);
        }
    }

    /// <summary>
    /// plane_zoomDis is the pinch baseline for the aircraft view; plane_camRotY is its yaw.
    /// plane_camDisMin and plane_camDisMax bound its distance, and plane_upShift lifts it as zoom
    /// rises.
    /// </summary>
    public float plane_zoomDis;
    public float plane_camRotY;
    public float plane_camDisMin;
    public float plane_camDisMax;
    public float plane_upShift;
    /// <summary>
    /// Applies the pinch to zoomValue in ship focus or plane_zoomValue in plane focus, with the
    /// same formula as TouchCheckZoomValue.
    /// </summary>
    private void SetZoomValue()
    {
        switch (CamFocus)
        {
            case CameraFoucsingTarget.SurfaceShip:
                if (touched == 2)
                {
                    IsAutoAim = false;
                    IsAutoToShowMakerHp = false;
                    zoomValue += (Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x) - dis) * 0.035f * SensitiveZoom * Time.deltaTime;
                    dis = Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x);
                    zoomValue = Mathf.Clamp01(zoomValue);
                }
                break;
            case CameraFoucsingTarget.Plane:
                if (touched == 2)
                {
                    plane_zoomValue += (Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x) - plane_zoomDis) * 0.035f * SensitiveZoom * Time.deltaTime;
                    plane_zoomDis = Mathf.Abs(lastTouch[touchesID[0]].x - lastTouch[touchesID[1]].x);
                    plane_zoomValue = Mathf.Clamp01(plane_zoomValue);
                }
                break;
            case CameraFoucsingTarget.Bullet:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When the rotating finger lifts while the other stays down, the other is moved into slot 0 so
    /// it can rotate next.
    /// </summary>
    private void _receiveMouseUp(int id, int fingerId, Vector3 position, bool isOverUI)
    {
        if (touched <= 0)
            return;

        if (touchesID[0] == fingerId)
        {
            touched--;
            touchesID[0] = -1;
            lastTouch[fingerId] = position;
            if (touched == 1)
            {
                touchesID[0] = touchesID[1];
                lastTouch[fingerId] = lastTouch[touchesID[1]];
                touchesID[1] = -1;
            }
        }
        else if (touchesID[1] == fingerId)
        {
            touchesID[1] = -1;
            touched--;
            lastTouch[fingerId] = position;
        }
    }

    /// <summary>
    /// Shows the ship-cycling panel and starts from the player's own ship.
    /// </summary>
    public void ShowCutShipPanel()
    {
        CurrentShipname.transform.parent.gameObject.SetActive(true);
        NFLSceneManager.observer = NFLSceneManager.player;
        CurrentShipname.text = NFLSceneManager.observer.name;
    }

    public void HideCutShipPanel()
    {
        if (CurrentShipname.transform.parent.gameObject.activeSelf)
        {
            CurrentShipname.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Steps to the previous living team ship, wrapping from the first to the last; an observer not
    /// in the list gives index 0. Example with 3 ships: index 0 goes to 2.
    /// </summary>
    public void ChangeLeftCutShipPanel(GameObject obj)
    {
        SetTeamPlayerCutChoose();
        if (MyTeamList.Count <= 0)
        {
            return;
        }
        if (MyTeamList.Contains(NFLSceneManager.observer))
        {
            CurrentViewID = MyTeamList.IndexOf(NFLSceneManager.observer);
            CurrentViewID--;
        }
        else
        {
            CurrentViewID = 0;
        }

        if (CurrentViewID < 0)
        {
            CurrentViewID = MyTeamList.Count - 1;
        }
        NFLSceneManager.observer = MyTeamList[CurrentViewID];
        CurrentShipname.text = NFLSceneManager.observer.name;

        // The armor display is refreshed for the newly watched ship.
        ArmorSystem.UpdateArmorSystem();
    }

    /// <summary>
    /// Steps to the next living team ship, wrapping from the last to the first; an observer not in
    /// the list gives the last index. Example with 3 ships: index 2 goes to 0.
    /// </summary>
    public void ChangeRightCutShipPanel(GameObject obj)
    {
        SetTeamPlayerCutChoose();
        if (MyTeamList.Count <= 0)
        {
            return;
        }
        if (MyTeamList.Contains(NFLSceneManager.observer))
        {
            CurrentViewID = MyTeamList.IndexOf(NFLSceneManager.observer);
            CurrentViewID++;
        }
        else
        {
            CurrentViewID = MyTeamList.Count - 1;
        }

        if (CurrentViewID > MyTeamList.Count - 1)
        {
            CurrentViewID = 0;
        }
        NFLSceneManager.observer = MyTeamList[CurrentViewID];
        CurrentShipname.text = NFLSceneManager.observer.name;

        ArmorSystem.UpdateArmorSystem();
    }

    /// <summary>
    /// Fetches the team list once, records every sunk member in SunkShipList, and removes them from
    /// MyTeamList, so cycling skips sunk ships.
    /// </summary>
    private void SetTeamPlayerCutChoose()
    {
        if (MyTeamList == null)
        {
            MyTeamList = TargetingSystem.GetPlayerTeamTargetList(NFLSceneManager.player.playerTeam);
        }

        if (MyTeamList != null)
        {
            if (MyTeamList.Count > 0)
            {
                for (int i = 0; i < MyTeamList.Count; i++)
                {
                    if (MyTeamList[i].sunk == true)
                    {
                        if (SunkShipList == null)
                        {
                            SunkShipList = new List<Wars_ShipLocalValue>();
                        }

                        if (!SunkShipList.Contains(MyTeamList[i]))
                        {
                            SunkShipList.Add(MyTeamList[i]);
                        }
                    }
                }
            }
        }

        if (SunkShipList != null)
        {
            for (int i = 0; i < SunkShipList.Count; i++)
            {
                if (MyTeamList.Contains(SunkShipList[i]))
                {
                    MyTeamList.Remove(SunkShipList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Stores 1 - |sin(localAngle)| in circleValue: 1 fore or aft, 0 broadside. CalPathValue and
    /// GetMovePathValue return the same value without storing it.
    /// </summary>
    public void MovePathValue()
    {
        circleValue = 1 - Mathf.Abs(Mathf.Sin(localAngle * Mathf.Deg2Rad));
    }

    public float CalPathValue()
    {
        return 1 - Mathf.Abs(Mathf.Sin(localAngle * Mathf.Deg2Rad));
    }

    public float GetMovePathValue()
    {
        return 1 - Mathf.Abs(Mathf.Sin(localAngle * Mathf.Deg2Rad));
    }

    /// <summary>
    /// Set in CalculateZoomValue before the path value methods read it.
    /// </summary>
    private float localAngle;

    /// <summary>
    /// Wraps once by 360, so any input between -540 and 540 ends within -180..180.
    /// </summary>
    public float BoundAnlge180(float angle)
    {
        if (angle > 180)
        {
            angle -= 360;
        }
        else if (angle < -180)
        {
            angle += 360;
        }

        return angle;
    }

    /// <summary>
    /// Static yaw setter and getter; the getter returns 0 before Awake.
    /// </summary>
    public static void SetCameraFaceAngle(float ry)
    {
        if (_ins == null) return;
        _ins.c_rotY = ry;
    }

    public static float GetCameraFaceAngle()
    {
        if (_ins == null) return 0f;

        return _ins.c_rotY;
    }

    /// <summary>
    /// Sets the zoom and runs a whole LateUpdate at once, so the pose changes without waiting a
    /// frame.
    /// </summary>
    public static void SetZoomValue(float z)
    {
        if (_ins == null) return;
        _ins.zoomValue = z;
        _ins.LateUpdate();
    }

    /// <summary>
    /// Opening the aircraft panel moves focus to the watched ship's selected squad, or to the ship
    /// itself when the index is negative. A squad uses its plane's camera distances; the ship uses
    /// cw_maxDisZoom to twice that.
    /// </summary>
    public void AircraftPanelOpen(bool open)
    {
        if (open)
        {
            _focusShip = NFLSceneManager.observer;
            _focusPlaneIndex = BattleAircraftPanel.CurSelectSquadIndex;
            _lastIndex = _focusPlaneIndex;

            if (_focusPlaneIndex >= 0)
            {
                _focusSqaud = _focusShip.FlyingSquads[_focusPlaneIndex];
                plane_camDisMin = _focusShip.FlyingSquads[_focusPlaneIndex].PlaneData.MinCamDis;
                plane_camDisMax = _focusShip.FlyingSquads[_focusPlaneIndex].PlaneData.MaxCamDis;
            }
            else
            {
                plane_camDisMin = _focusShip.shipData.cw_maxDisZoom;
                plane_camDisMax = _focusShip.shipData.cw_maxDisZoom * 2;
            }

            CamFocus = CameraFoucsingTarget.Plane;
        }
        else
        {
            CamFocus = CameraFoucsingTarget.SurfaceShip;
        }
    }

    public bool plane_camMovable = true;
    /// <summary>
    /// Zoom of the aircraft view, 0..1; 1 sets the nearest distance.
    /// </summary>
    public float plane_zoomValue = 1f;
    public float plane_camRotX = 15;

    public static void SetPlaneCamMovable(bool move)
    {
        if (_ins == null) return;

        _ins.plane_camMovable = move;
    }

    /// <summary>
    /// A negative index means the aircraft view watches the ship itself; _lastIndex detects changes
    /// in the selection.
    /// </summary>
    private int _focusPlaneIndex = -1;
    private int _lastIndex = -1;

    /// <summary>
    /// Follows the panel's selected squad each frame, refreshing distance limits only when the
    /// selection changes, then places the rig around that squad or the ship.
    /// </summary>
    public void PlaneCamera()
    {
        if (_focusShip == null)
        {
            return;
        }

        _focusPlaneIndex = BattleAircraftPanel.CurSelectSquadIndex;

        if (_lastIndex != _focusPlaneIndex)
        {
            _lastIndex = _focusPlaneIndex;

            if (_focusPlaneIndex >= 0)
            {
                _focusSqaud = _focusShip.FlyingSquads[_focusPlaneIndex];
                plane_camDisMin = _focusShip.FlyingSquads[_focusPlaneIndex].PlaneData.MinCamDis;
                plane_camDisMax = _focusShip.FlyingSquads[_focusPlaneIndex].PlaneData.MaxCamDis;
            }
            else
            {
                plane_camDisMin = _focusShip.shipData.cw_maxDisZoom;
                plane_camDisMax = _focusShip.shipData.cw_maxDisZoom * 2;

            }
        }

        if (_focusPlaneIndex < 0)
        {
            SetPlaneCamPosition(_focusShip.transform.position);
        }
        else
        {
            SetPlaneCamPosition(_focusShip.FlyingSquads[_focusPlaneIndex].transform.position);
        }
    }

    /// <summary>
    /// Orbits the aircraft view around origin. The pivot is turned first so its forward axis can be
    /// used, then pulled back by a distance from plane_camDisMax at zoom 0 to plane_camDisMin at
    /// zoom 1 and lifted by plane_upShift times zoom. Example: min 50, max 150, zoom 0.25 gives
    /// 125. The camera's local pose is zero, so it sits on the pivot.
    /// </summary>
    public void SetPlaneCamPosition(Vector3 origin)
    {
        TransPos = camTrans.transform.position;
        TransRot = Vector3.zero;
        CamPos = CamRot = Vector3.zero;
        TransRot.z = 0f;
        TransRot.x = plane_camRotX;
        TransRot.y = plane_camRotY;
        camTrans.transform.eulerAngles = TransRot;
        TransPos = origin
            + (camTrans.transform.forward * ((plane_camDisMax - plane_camDisMin) * (1 - plane_zoomValue) + plane_camDisMin) * -1
            + (Vector3.up * (plane_upShift * plane_zoomValue)));

        // Keeps the aircraft view at least 2 above wave height plus half the amplitude.
        if (TransPos.y < OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude * 0.5f + 2f)
        {
            TransPos.y = OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude * 0.5f + 2f;
        }
    }

    private void Update()
    {
        OnKeyEventOnPC();
    }

    /// <summary>
    /// PC only, and not while a message box is open: the bracket keys cycle team ships when the
    /// matching button is showing.
    /// </summary>
    private void OnKeyEventOnPC()
    {
        if (!GameSetting.ins.IsPCPlatform) { return; }
        if (MessageBox.ins.m_RootObj.activeSelf) { return; }

        if (Input.GetKeyDown(KeyCode.LeftBracket)
            && CutShipLeftBtn.gameObject.activeInHierarchy)
        {
            ChangeLeftCutShipPanel(null);
        }
        if (Input.GetKeyDown(KeyCode.RightBracket)
            && CutShipRightBtn.gameObject.activeInHierarchy)
        {
            ChangeRightCutShipPanel(null);
        }
    }

    public static void ZoomValuePropertyUpdate(float v)
    {
        if (_ins == null) return;
        // Lowers the zoomed view's narrowest FOV by the fraction v: minFieldOfView 20 and v 0.25
        // give 15.
        _ins.m_minFieldOfView = _ins.minFieldOfView - (_ins.minFieldOfView * v);
    }

    public delegate void MouseDownReponse(int id, int fingerId, Vector3 position, bool isOverUI);
    public delegate void CameraFovChanged(float FOV);

    public Wars_ShipLocalValue _focusShip;
    public NFL_PlaneSquad _focusSqaud;
    private class CutShipInfo
    {
        public Wars_ShipLocalValue FrontShipInfo;
        public Wars_ShipLocalValue ShipInfo;
        public Wars_ShipLocalValue BackShipInfo;
    }
}
