using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Per-object pointer listener: Get(go) returns (adding when needed) the listener of an object, whose
/// delegate fields the panels set. A click plays the UI click sound unless it is onClickNoSound.
/// </summary>
public class UGUIListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onClickNoSound;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;

    public delegate void PointerDataDelegate(GameObject go, PointerEventData data);

    /// <summary>Pointer down and up with the pointer's data (which finger).</summary>
    public PointerDataDelegate onDownData;
    public PointerDataDelegate onUpData;

    public static UGUIListener Get(GameObject go)
    {
        UGUIListener listener = go.GetComponent<UGUIListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UGUIListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            if (SourceManager3.ins != null)
            {
                SourceManager3.ins.Play2DSound("Click2");
            }
            onClick(gameObject);
        }
        if (onClickNoSound != null)
        {
            onClickNoSound(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
        if (onDownData != null)
        {
            onDownData(gameObject, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
        if (onUpData != null)
        {
            onUpData(gameObject, eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }
}
