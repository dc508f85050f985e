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
        if (panel == null)
        {
            // A hint inside a group (the tutorial's finger) is found further down.
            foreach (Transform child in GetComponentsInChildren<Transform>(true))
            {
                if (child.name == name)
                {
                    panel = child;
                    break;
                }
            }
        }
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

    /// <summary>The tutorial's officer tells the prompt: the officer and the dialog show prompt
    /// "Prompt" + prompt in place of the last one.</summary>
    public void ShowOfficerPrompt(int prompt, int lastPrompt)
    {
        GetCompByName<TutorialOffiecrCtrl>("Officer").gameObject.SetActive(true);
        TutorialDialog dialog = GetCompByName<TutorialDialog>("Dialog");
        dialog.gameObject.SetActive(true);
        Transform last = dialog.transform.Find("Prompt" + lastPrompt);
        if (last != null)
        {
            last.gameObject.SetActive(false);
        }
        dialog.transform.Find("Prompt" + prompt).gameObject.SetActive(true);
    }

    /// <summary>The tutorial's finger hint points at the screen position.</summary>
    public void ShowFinger(Vector3 position)
    {
        TutorialFingerCtrl finger = GetCompByName<TutorialFingerCtrl>("Finger");
        finger.transform.parent.gameObject.SetActive(true);
        finger.transform.position = position;
    }
}
