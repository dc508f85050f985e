/*
 * Lets the player drag a vertical ruler marker to set camera distance. Pointer down on the click
 * region records which finger pressed and the starting touch and marker heights. While held,
 * Update follows that finger, moves the marker within clamped bounds, shows the distance in km and
 * passes a matching fraction to BattleCamera. SetRulerValue does the reverse, placing the marker
 * and label from a fraction supplied elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RulerControl : MonoBehaviour
{
    public RectTransform m_PosRectTrans;
    public Text m_CurValueText;
    public BattleCamera m_BattleCam;
    public GameObject m_ClickRegionObj;

    private bool m_IsClickedRuler = false;
    /// <summary>
    /// Canvas units moved per pixel of finger movement: 0.65 × 4 = 2.6.
    /// </summary>
    public float m_ChangeSpeed = 0.65f * 4;
  
    private float m_InitTouchY;
    private float m_PositionInitY;
    private float m_PositionFirstInitY;
    /// <summary>
    /// Canvas units per 1 km step: (312 - 208) / 2 = 52.
    /// </summary>
    private float m_PerPos = (312f - 208f) / 2f;

    private int m_FingerId = -1;

    void Awake()
    {      
        UGUIListener.Get(m_ClickRegionObj).onDownData = OnDownRuler;
        UGUIListener.Get(m_ClickRegionObj).onUpData = OnUpRuler;
    }

    void OnDestroy()
    {
        UGUIListener.Get(m_ClickRegionObj).onDownData = null;
        UGUIListener.Get(m_ClickRegionObj).onUpData = null;
    }

    void Update()
    {
        if(m_IsClickedRuler)
        {
            float curTouchY = GetTouchY(m_FingerId);
            DebugHandler.Log("m_FingerId:" + m_FingerId.ToString() + ",curTouchY:" + curTouchY.ToString());
            // if curTouch'Y bigger than initTouchY, then distance go less, increase distance value down below Normal Value
            float deltaY = curTouchY - m_InitTouchY;
            // Moving the finger up 10 pixels raises the marker 26 canvas units.
            float curCanvasY = m_PositionInitY + m_ChangeSpeed * deltaY;
            // The marker is clamped between the top position and (int)(DistanceRate - 1) steps
            // below it; with DistanceRate 5 the lowest point is 4 × 52 = 208 below the top.
            curCanvasY = Mathf.Clamp(curCanvasY, m_PositionFirstInitY - (int)(Wars_Values.DistanceRate - 1) * m_PerPos, m_PositionFirstInitY);
            m_PosRectTrans.anchoredPosition = new Vector3(m_PosRectTrans.anchoredPosition.x, curCanvasY);

            // Each step below the top adds 1 km to a base of 1, so a marker 104 units down reads
            // "3.00 Km".
            m_CurValueText.text = ((m_PositionFirstInitY - curCanvasY) / m_PerPos + 1).ToString("F2") + " Km";

            // With the marker 104 units down and DistanceRate 5, the camera gets 104 / 260 + 0.02
            // = 0.42.
            m_BattleCam.DistanceToCameraAngle((((m_PositionFirstInitY - curCanvasY)) / (m_PerPos * Wars_Values.DistanceRate)) + 0.02f);
        }
    }

    void OnDownRuler(GameObject obj, PointerEventData data)
    {
        m_IsClickedRuler = true;
        m_FingerId = data.pointerId;

        m_InitTouchY = GetTouchY(m_FingerId);
        m_PositionInitY = m_PosRectTrans.anchoredPosition.y;
    }

    /// <summary>
    /// Finds the touch belonging to m_FingerId. With no matching touch, such as mouse input where
    /// touchCount is 0, it logs and returns 0.
    /// </summary>
    float GetTouchY(int fingerId)
    {
        for(int i = 0; i < Input.touchCount; i++)
        {
            if(Input.touches[i].fingerId == m_FingerId)
            {
                return Input.GetTouch(i).position.y;
            }
        }
        DebugHandler.LogError("错误:未找到当前手指触控信息");
        return 0;
    }

    void OnUpRuler(GameObject obj, PointerEventData data)
    {
        // Only the finger that started the drag can end it, so other fingers lifting are ignored.
        if(data.pointerId == m_FingerId)
        {
            m_IsClickedRuler = false;
            m_FingerId = -1;
        }        
    }

    public void SetRulerValue(float percent)
    {
        if (!this.gameObject.activeSelf)
        {        
            return;
        }
        // Keeps percent within 0.02 to 1, the same floor that Update adds to the camera fraction.
        if (percent < 0.02f)
        {
            percent = 0.02f;
        }
        else if (percent > 1)
        {
            percent = 1;
        }
   
      
            // The distance is 2500 / DistanceRate × percent km, and the marker sits one step per
            // km below the top, minus one. With DistanceRate 50 and percent 0.5 that is 25 km,
            // placed 24 × 52 = 1248 units down.
            float deltaY = m_PositionFirstInitY - m_PerPos * ((50f * (50f / Wars_Values.DistanceRate)) * percent - 1);
            m_PosRectTrans.anchoredPosition = new Vector3(m_PosRectTrans.anchoredPosition.x, deltaY);
            m_CurValueText.text = ((50f * (50f / Wars_Values.DistanceRate)) * percent).ToString("F2") + " Km";
      
       
    }
}
