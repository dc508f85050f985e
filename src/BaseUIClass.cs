using UnityEngine;

/// <summary>
/// Base of the lobby's panels: a panel is shown and hidden through SetVisible.
/// </summary>
public class BaseUIClass : MonoBehaviour
{
    public virtual void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
