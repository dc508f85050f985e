/*
 * Turns this frame's touches, or the left mouse button when there are no touches, into down, move
 * and up calls on three delegate fields that other code sets. Update polls Unity's Input once per
 * frame. While any touch is present the mouse is ignored entirely. The mouse path reports itself
 * as index 0 and finger 0. Every call in a frame carries the same over-UI flag, read once from the
 * current EventSystem before any touch is handled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the screen's touches (or the left mouse button as finger 0) to its listeners: down, move and
/// up, with the finger's position and whether it is over the UI.
/// </summary>
public class TouchInputSystem : MonoBehaviour
{
    /// <summary>
    /// id is the touch's index in this frame's Input.GetTouch list, which can shift between frames
    /// as other fingers lift; fingerId is the value that stays with one finger.
    /// </summary>
    public delegate void TouchDelegate(int id, int fingerId, Vector3 position, bool isOverUI);
    public delegate void TouchMoveDelegate(int id, int fingerId, Vector3 position, Vector3 deltaPos, bool isOverUI);

    public TouchDelegate OnTouchDown;
    public TouchDelegate OnTouchUp;
    public TouchMoveDelegate OnTouchMove;

    /// <summary>
    /// Mouse position at the end of the last Update that had no touches; it is used both to detect
    /// movement and to build the move delta on the mouse path.
    /// </summary>
    private Vector3 m_LastMousePos;

    private void Update()
    {
        // With no EventSystem in the scene this gives false instead of throwing.
        bool isOverUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Vector3 pos = touch.position;
                // A Stationary touch matches none of these branches and raises nothing; a null
                // delegate also skips its event without error.
                if (touch.phase == TouchPhase.Began && OnTouchDown != null)
                {
                    OnTouchDown(i, touch.fingerId, pos, isOverUI);
                }
                else if (touch.phase == TouchPhase.Moved && OnTouchMove != null)
                {
                    OnTouchMove(i, touch.fingerId, pos, touch.deltaPosition, isOverUI);
                }
                else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && OnTouchUp != null)
                {
                    OnTouchUp(i, touch.fingerId, pos, isOverUI);
                }
            }
            // Returning here skips the mouse path, so a mouse release during a frame with touches
            // is never reported and m_LastMousePos keeps its older value.
            return;
        }
        Vector3 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) && OnTouchDown != null)
        {
            OnTouchDown(0, 0, mouse, isOverUI);
        }
        else if (Input.GetMouseButton(0) && mouse != m_LastMousePos && OnTouchMove != null)
        {
            OnTouchMove(0, 0, mouse, mouse - m_LastMousePos, isOverUI);
        }
        // This check is outside the else chain, so a press and release within one frame raise both
        // down and up.
        if (Input.GetMouseButtonUp(0) && OnTouchUp != null)
        {
            OnTouchUp(0, 0, mouse, isOverUI);
        }
        // Stored on every mouse frame, pressed or not, so the first move after a press is measured
        // from the press position.
        m_LastMousePos = mouse;
    }
}
