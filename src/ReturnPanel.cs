using UnityEngine;

/// <summary>
/// The return bar shown over a sub-screen (the officer inventory): its button goes back to the
/// panel the sub-screen was opened from.
/// </summary>
public class ReturnPanel : MonoBehaviour
{
    public enum OpenPanelType
    {
        None,
        OfficerInventory,
    }

    public GameObject m_ReturnBtn;

    private OpenPanelType m_NowType = OpenPanelType.None;
    private string m_BackPanel;

    private void Awake()
    {
        UGUIListener.Get(m_ReturnBtn).onClick = _onReturn;
    }

    public OpenPanelType GetNowType()
    {
        return m_NowType;
    }

    /// <summary>Shows the bar for the sub-screen; the return goes to the panel named.</summary>
    public void Open(OpenPanelType type, string backPanel)
    {
        m_NowType = type;
        m_BackPanel = backPanel;
        gameObject.SetActive(true);
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (!isVisible)
        {
            m_NowType = OpenPanelType.None;
        }
    }

    private void _onReturn(GameObject go)
    {
        string back = m_BackPanel;
        SetVisible(false);
        UIManager.ins.SetUIVisible<BaseUIClass>(back, true);
    }
}
