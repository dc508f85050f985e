using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks, before an officer boards a ship of another class, whether to keep its skillful for the
/// silver shown or to let it fall back to the basic value.
/// </summary>
public class SkillfulWarningPanel : MonoBehaviour
{
    public delegate void AboardConfirmDel(bool isKeepSkillful);

    public Text m_ContentText;
    public GameObject m_KeepBtn;
    public GameObject m_ResetBtn;
    public GameObject m_CancelBtn;

    private AboardConfirmDel m_Callback;

    private void Awake()
    {
        UGUIListener.Get(m_KeepBtn).onClick = go => _confirm(true);
        UGUIListener.Get(m_ResetBtn).onClick = go => _confirm(false);
        UGUIListener.Get(m_CancelBtn).onClick = go => SetVisible(false);
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    public void SetOfficerInfo(WarsOfficerInfo info, int cost)
    {
        m_ContentText.text = Wars_Values.stringsDic[2137] + " " + info.Skillful + ": " + Wars_Values.stringsDic[1299] + " " + cost;
    }

    public void RegistAboardCallback(AboardConfirmDel del)
    {
        m_Callback = del;
    }

    private void _confirm(bool isKeepSkillful)
    {
        SetVisible(false);
        if (m_Callback != null)
        {
            m_Callback(isKeepSkillful);
        }
    }
}
