using UnityEngine;

/// <summary>
/// Full-screen blocker that keeps the player's input off the UI while a request runs.
/// </summary>
public class UIMask : MonoBehaviour
{
    public static UIMask ins;

    /// <summary>The blocking layer that SetEnable shows and hides.</summary>
    public GameObject m_MaskObj;

    private void Awake()
    {
        ins = this;
    }

    public void SetEnable(bool enable)
    {
        m_MaskObj.SetActive(enable);
    }
}
