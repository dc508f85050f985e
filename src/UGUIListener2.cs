/*
 * Relays begin-drag, drag and end-drag callbacks from the EventSystem on one object to delegate
 * fields set by other code, passing the object and the pointer's event data. Get reuses the
 * object's existing listener or adds one, so every caller works on the same fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Per-object drag listener: Get(go) returns (adding when needed) the listener of an object, whose
/// drag delegates the panels set.
/// </summary>
public class UGUIListener2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void PointerDataDelegate(GameObject go, PointerEventData data);

    public PointerDataDelegate onBeginDrag;
    public PointerDataDelegate onDrag;
    public PointerDataDelegate onEndDrag;

    /// <summary>
    /// As with UGUIListener.Get, a second call returns the same component, so handlers set through
    /// any Get call for an object end up on the same fields.
    /// </summary>
    public static UGUIListener2 Get(GameObject go)
    {
        UGUIListener2 listener = go.GetComponent<UGUIListener2>();
        if (listener == null)
        {
            listener = go.AddComponent<UGUIListener2>();
        }
        return listener;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(gameObject, eventData);
        }
    }
}
