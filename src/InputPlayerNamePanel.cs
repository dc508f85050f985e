using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for the player the private chat goes to; Ok sets it on the chat panel and the bottom bar.
/// </summary>
public class InputPlayerNamePanel : BaseUIClass
{
    public InputField m_NameInput;
    public GameObject m_OkBtn;
    public Text m_PlayerName;

    void Awake()
    {
        UGUIListener.Get(m_OkBtn).onClick = OnOkClick;
    }

    void OnOkClick(GameObject go)
    {
        ChatPanel._ins.m_PrivateTarget = m_NameInput.text;
        m_PlayerName.text = m_NameInput.text;
        SetVisible(false);
    }
}
