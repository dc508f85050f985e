using UnityEngine;

/// <summary>
/// Finds the scene's panels by name (the direct children of this object, shown or not) and shows
/// them; the lobby shows one panel at a time.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager ins;

    private void Awake()
    {
        ins = this;
    }

    private void OnDestroy()
    {
        if (ins == this)
        {
            ins = null;
        }
    }

    public T GetCompByName<T>(string name) where T : Component
    {
        Transform panel = transform.Find(name);
        return panel == null ? null : panel.GetComponent<T>();
    }

    /// <summary>
    /// Shows or hides the panel; showing one hides the other panels.
    /// </summary>
    public void SetUIVisible<T>(string name, bool isVisible) where T : Component
    {
        if (isVisible)
        {
            foreach (Transform child in transform)
            {
                BaseUIClass other = child.GetComponent<BaseUIClass>();
                if (child.name != name && other != null && child.gameObject.activeSelf)
                {
                    other.SetVisible(false);
                }
            }
        }
        T comp = GetCompByName<T>(name);
        BaseUIClass panel = comp as BaseUIClass;
        if (panel != null)
        {
            panel.SetVisible(isVisible);
        }
        else
        {
            comp.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>Shows or hides the panel as the generic overload does.</summary>
    public void SetUIVisible(BaseUIClass panel, bool isVisible)
    {
        SetUIVisible<BaseUIClass>(panel.name, isVisible);
    }
}
