using UnityEngine;

/// <summary>
/// Puts the tutorial's target in the spotlight: dims the screen behind the background and puts the
/// finger (or, when asked, a copy of the target drawn over the background) on the target, then
/// undoes it.
/// </summary>
public class HighLightEffectWidget
{
    public GameObject Background;
    public RectTransform PressFinger;

    private GameObject m_Clone;

    public void SetHighLight(bool needClone, RectTransform targetUI, RectTransform targetButton)
    {
        if (Background != null)
        {
            Background.SetActive(true);
            if (needClone && targetUI != null)
            {
                m_Clone = Object.Instantiate(targetUI.gameObject);
                m_Clone.transform.SetParent(Background.transform, false);
                m_Clone.transform.position = targetUI.position;
            }
        }
        if (PressFinger != null)
        {
            PressFinger.position = targetButton.position;
            PressFinger.gameObject.SetActive(true);
        }
    }

    public void CancelHighLight(RectTransform targetUI)
    {
        if (m_Clone != null)
        {
            Object.Destroy(m_Clone);
            m_Clone = null;
        }
        if (Background != null)
        {
            Background.SetActive(false);
        }
        if (PressFinger != null)
        {
            PressFinger.gameObject.SetActive(false);
        }
    }
}
