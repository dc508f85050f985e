/*
 * Turns drags on a wheel region and PC keys into steering and speed for the scene's player ship. A
 * drag measures the angle swept by the pointer around the region's pivot; each step spins the
 * wheel image and moves the player's turnAngle, and releasing centres the rudder. Every frame
 * Update handles the A/D/W/S keys. On its first frame with a player it sets speed to 1, and it
 * rotates the ship and compass images from the camera heading. Speed changes are broadcast through
 * EventClass.OnDragUIPosChange.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UI：通过左右滑动，舵轮转动
/// </summary>
public class ShipOperateType2 : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_DragRegionTrans;
    [SerializeField]
    private Transform m_ImageTrans;
    [SerializeField]
    private Transform m_BlueImageTrans;
    [SerializeField]
    private Transform m_ShipImageTrans;

    /// <summary>
    /// Cumulative visual wheel angle in degrees, wrapped back whenever it passes ten full turns
    /// either way.
    /// </summary>
    private float m_UIRotatedAngle = 0;
    /// <summary>
    /// Steering total for the current drag, clamped to ±m_MaxAngle and reset to 0 when the drag
    /// ends.
    /// </summary>
    private float m_RealRotateAngle = 0;

    private bool m_IsFirstRun = true;

    /// <summary>
    /// Both positions are unit vectors, so a chord of 0.1 is a turn of about 5.7 degrees; smaller
    /// moves are ignored.
    /// </summary>
    private const float MDragMinDelta = 0.1f;
    /// <summary>
    /// 当前手指滑动的位置
    /// </summary>
    private Vector2 m_CurPos = Vector3.zero;
    /// <summary>
    /// 慢动中的上一个位置
    /// </summary>
    private Vector2 m_LastPos = Vector3.zero;

    /// <summary>
    /// Wheel degrees needed for full rudder: with 360, one full turn reaches turnAngle ±1.
    /// </summary>
    public float m_MaxAngle = 360;
    /// <summary>
    /// PC键盘按下的时候，角度变化的大小
    /// </summary>
    public float m_KeyAngleChange = 10;
    /// <summary>
    /// PC键盘按下的时候，疾速变化的大小
    /// </summary>
    public float m_KeyRotateSpeed = 200;

    /// <summary>
    /// Speed change per second while W or S is held.
    /// </summary>
    public float m_KeySpeedChange = 0.8f;

    // Use this for initialization
    void Start()
    {
        AddDelegate();
    }

    void AddDelegate()
    {
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onBeginDrag = onBeginDrag;
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onDrag = onDrag;
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onEndDrag = onEndDrag;
    }
    void RemoveDelegate()
    {
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onBeginDrag = null;
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onDrag = null;
        UGUIListener2.Get(m_DragRegionTrans.gameObject).onEndDrag = null;
    }

    void OnDestroy()
    {
        RemoveDelegate();
    }

    void OnEnable()
    {
      
    }

    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    void onBeginDrag(GameObject obj, PointerEventData data)
    {
        if (SourceManager3.ins != null)
        {
            SourceManager3.ins.Play2DSound("UI_luff0");
        }
        // Negative pointer ids, which Unity uses for mouse buttons, are ignored on Android.
        if (Application.platform == RuntimePlatform.Android && data.pointerId < 0)
            return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_DragRegionTrans, data.position, null, out m_LastPos);

        // Only the direction from the region's pivot matters, so the point is reduced to a unit
        // vector.
        m_LastPos = m_LastPos.normalized;
    }

    /// <summary>
    /// 拖拽中...
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    void onDrag(GameObject obj, PointerEventData data)
    {
        if (Application.platform == RuntimePlatform.Android && data.pointerId < 0)
            return;

        // Stop Auto Navigation
        if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
        {
            UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").StopAutoNavigation();
        }
        // Stop Auto Navigation

        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_DragRegionTrans, data.position, null, out m_CurPos);

        m_CurPos = m_CurPos.normalized;
        // 大于最小辨识度才计算
        if ((m_CurPos - m_LastPos).magnitude > MDragMinDelta)
        {

            // The sign of the cross product's z gives the direction and the arccosine of the dot
            // product the size. From (1,0) to (0,1), z is 1 and the dot is 0, giving +90 degrees.
            Vector3 norVec = Vector3.Cross(new Vector3(m_LastPos.x, m_LastPos.y), new Vector3(m_CurPos.x, m_CurPos.y));
            norVec = norVec.normalized;
            float rotateAngle = (norVec.z > 0.0001f ? 1 : -1) * Mathf.Acos(Vector3.Dot(m_LastPos, m_CurPos)) * 180.0f / 3.14159f;
            m_UIRotatedAngle += rotateAngle;
            // Whole turns are removed so the image looks the same. At 3700, overLimit is 100 and
            // extraTurns is 0, so the angle becomes 3340.
            if (Mathf.Abs(m_UIRotatedAngle) > 360 * 10)
            {
                if (m_UIRotatedAngle > 0.0001f)
                {
                    float overLimit = m_UIRotatedAngle - 360 * 10;
                    int extraTurns = (int)overLimit / 360;
                    m_UIRotatedAngle = m_UIRotatedAngle - (extraTurns + 1) * 360;
                }
                else
                {
                    float absAngle = Mathf.Abs(m_UIRotatedAngle);
                    float overLimit = absAngle - 360 * 10;
                    int extraTurns = (int)overLimit / 360;
                    absAngle = absAngle - (extraTurns + 1) * 360;
                    m_UIRotatedAngle = 0 - absAngle;

                }
            }
            m_ImageTrans.localEulerAngles = new Vector3(0, 0, m_UIRotatedAngle);

            // The reference moves only when a step is counted, so slow drags build up until they
            // pass the threshold.
            m_LastPos = m_CurPos;

            m_RealRotateAngle = Mathf.Clamp(m_RealRotateAngle + rotateAngle, -m_MaxAngle, m_MaxAngle);
            // The sign is flipped: with m_MaxAngle 360, +90 degrees of wheel gives turnAngle
            // -0.25.
            NFLSceneManager.player.turnAngle = Mathf.Clamp(-m_RealRotateAngle / m_MaxAngle, -1, 1);

        }

    }
    /// <summary>
    /// 结束拖拽
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    void onEndDrag(GameObject obj, PointerEventData data)
    {
        if (Application.platform == RuntimePlatform.Android && data.pointerId < 0)
            return;
        Vector2 endLocalPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_DragRegionTrans, data.position, null, out endLocalPos);

        // Releasing recentres the rudder and clears the drag state for the next drag.
        NFLSceneManager.player.turnAngle = 0;

        m_CurPos = Vector2.zero;
        m_LastPos = Vector2.zero;
        m_RealRotateAngle = 0;
    }

    void Update()
    {
        if (NFLSceneManager._instance != null && NFLSceneManager.player != null)
        {
            OnKeyEventOnPC();

            // Runs once, on the first frame that has a player, setting speed to 1 and notifying
            // listeners.
            if (m_IsFirstRun)
            {
                m_IsFirstRun = false;
                NFLSceneManager.player.objectSpeed = 1;

                if (EventClass.OnDragUIPosChange != null)
                {
                    EventClass.OnDragUIPosChange(NFLSceneManager.player.objectSpeed);
                }
            }
          
            // The ship icon shows the ship's heading relative to the camera; the blue image
            // follows the camera heading alone.
            float shipAngle = Camera.main.transform.eulerAngles.y - NFLSceneManager.player.transform.eulerAngles.y;
            m_ShipImageTrans.localEulerAngles = new Vector3(m_ShipImageTrans.localEulerAngles.x, m_ShipImageTrans.localEulerAngles.y, shipAngle);
            m_BlueImageTrans.localEulerAngles = new Vector3(m_BlueImageTrans.localEulerAngles.x, m_BlueImageTrans.localEulerAngles.y, Camera.main.transform.eulerAngles.y);
        }
    }

    /// <summary>
    /// PC按键控制
    /// </summary>
    void OnKeyEventOnPC()
    {
        if (!GameSetting.ins.IsPCPlatform)
        {
            return;
        }

        //通讯消息弹窗，主界面消息窗，队伍聊天按键会影响控制
        if (MessageBox.ins.m_RootObj.activeSelf
            || UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
        {
            // Keys are ignored while the message box or the chat panel is open, so typing does not
            // steer the ship.
            return;
        }

        if (Input.GetKey(KeyCode.A))
        {
            // At the default rate of 10 per second, holding A takes turnAngle from 0 to -1 in 0.1
            // seconds; D mirrors this.
            float turnAngle = NFLSceneManager.player.turnAngle - m_KeyAngleChange * Time.deltaTime;
            NFLSceneManager.player.turnAngle = Mathf.Clamp(turnAngle, -1, 1);

            // Stop Auto Navigation
            if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
            {
                UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").StopAutoNavigation();
            }
            // Stop Auto Navigation

            m_ImageTrans.Rotate(Vector3.forward, m_KeyRotateSpeed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.D))
        {
            float turnAngle = NFLSceneManager.player.turnAngle + m_KeyAngleChange * Time.deltaTime;
            NFLSceneManager.player.turnAngle = Mathf.Clamp(turnAngle, -1, 1);

            // Stop Auto Navigation
            if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
            {
                UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").StopAutoNavigation();
            }
            // Stop Auto Navigation

            m_ImageTrans.Rotate(Vector3.forward, -m_KeyRotateSpeed*Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.S))
        {
            // At 0.8 per second, holding S takes speed from 1 down to -1 in 2.5 seconds. Listeners
            // are notified on every frame the key is held.
            float objectSpeed = NFLSceneManager.player.objectSpeed - m_KeySpeedChange * Time.deltaTime;
            NFLSceneManager.player.objectSpeed = Mathf.Clamp(objectSpeed, -1, 1);

            if (EventClass.OnDragUIPosChange != null)
            {
                EventClass.OnDragUIPosChange(NFLSceneManager.player.objectSpeed);
            }
        }
        if (Input.GetKey(KeyCode.W))
        {
            float objectSpeed = NFLSceneManager.player.objectSpeed + m_KeySpeedChange * Time.deltaTime;
            NFLSceneManager.player.objectSpeed = Mathf.Clamp(objectSpeed, -1, 1);

            if (EventClass.OnDragUIPosChange != null)
            {
                EventClass.OnDragUIPosChange(NFLSceneManager.player.objectSpeed);
            }
        }

        // Releasing either turn key recentres the rudder, so keyboard steering lasts only while a
        // key is held.
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
        {
            NFLSceneManager.player.turnAngle = 0;
        }
    }
}
