using UnityEngine;

/// <summary>
/// The announcements shown over the start screen.
/// </summary>
public class NoticePanelCtrl : MonoBehaviour
{
    public static NoticePanelCtrl _ins;

    private void Awake()
    {
        _ins = this;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
