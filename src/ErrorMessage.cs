using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message (toast) shown for a few seconds, by UI string id or text.
/// </summary>
public class ErrorMessage : MonoSingleton<ErrorMessage>
{
    public GameObject m_RootObj;
    public Text m_MsgText;
    public float m_ShowSeconds = 2f;

    public void SetErrorMsg(int strId)
    {
        SetErrorMsg(Wars_Values.stringsDic[strId]);
    }

    public void SetErrorMsg(string msg)
    {
        DebugHandler.Log("ErrorMessage: " + msg);
        if (m_MsgText == null)
        {
            return;
        }
        m_MsgText.text = msg;
        m_RootObj.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", m_ShowSeconds);
    }

    /// <summary>Shows the text for the given seconds.</summary>
    public void SetErrorMsg(string msg, int seconds)
    {
        SetErrorMsg(msg);
        if (m_MsgText != null)
        {
            CancelInvoke("Hide");
            Invoke("Hide", seconds);
        }
    }

    private void Hide()
    {
        m_RootObj.SetActive(false);
    }
}
