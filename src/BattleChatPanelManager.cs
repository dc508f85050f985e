/*
 * Opens the message-sending panel and hides the battle SMS panel when the chat button is clicked,
 * registering that handler in Awake and clearing it in OnDestroy.
 */
using UnityEngine;

public class BattleChatPanelManager : MonoBehaviour
{

    public GameObject OpenChatBtn;

    void Awake()
    {
        UGUIListener.Get(OpenChatBtn).onClick = OnChatBtnClick;
    }

    void OnDestroy()
    {

        UGUIListener.Get(OpenChatBtn).onClick = null;
    }

    void OnChatBtnClick(GameObject obj)
    {
        UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").SetVisible(true);
        UIManager.ins.GetCompByName<SMSPanel2>("SMSPanelForBattle2").SetVisible(false);
    }

}
