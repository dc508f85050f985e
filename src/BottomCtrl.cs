/*
 * Runs the chat input bar: it shows the channel label, picks between a private-message input and a
 * general input, and sends the typed text through ChatPanel. InitBottom must run first to set the
 * group index, which decides the visible field, the send button art and the channel label. Sending
 * is triggered by the button or, on PC, by the Return key each frame. A server chat event whose
 * channel matches the current group puts focus back on the visible input.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomCtrl : MonoBehaviour
{

    public Text ChannelType;

    public Text PlayerName;

    public InputField InputField_Private;

    public InputField InputField_Other;

    public GameObject SendBut;

    public InputPlayerNamePanel inputPlayerNamePanel;

    /// <summary>
    /// Stays -1 until InitBottom runs, which maps to channel -1 so incoming chats do not refocus
    /// the input.
    /// </summary>
    private int CurrentGroupIndex = -1;

    void Awake()
    {
        AddDelegate();
    }

    void OnDestroy()
    {
        RemoveDelegate();
    }

    void AddDelegate()
    {
        UGUIListener.Get(SendBut).onClick = OnSendMsgClick;
        UGUIListener.Get(PlayerName.gameObject).onClick = OnPlayerNameClick;
        Singleton<ServerEventMgr>.Instance.updateChatChannel += updateChatChannelEvent;
    }

    void RemoveDelegate()
    {
        UGUIListener.Get(SendBut).onClick = null;
        UGUIListener.Get(PlayerName.gameObject).onClick = null;
        Singleton<ServerEventMgr>.Instance.updateChatChannel -= updateChatChannelEvent;
    }

    void OnPlayerNameClick(GameObject ob)
    {
        inputPlayerNamePanel.SetVisible(true);
    }

    /// <summary>
    /// Sends only when the ban stamp is 0 or one of -2 to -6; any other value shows an error
    /// instead. After sending, the panel is told to scroll to the bottom and its unread count and
    /// tip are cleared.
    /// </summary>
    void OnSendMsgClick(GameObject ob)
    {
        if (Wars_Values.p_data.ChatBanTimeStamp == 0 ||
            Wars_Values.p_data.ChatBanTimeStamp == -4 ||
            Wars_Values.p_data.ChatBanTimeStamp == -5 ||
            Wars_Values.p_data.ChatBanTimeStamp == -2 ||
            Wars_Values.p_data.ChatBanTimeStamp == -3 ||
            Wars_Values.p_data.ChatBanTimeStamp == -6)
        {
            ChatPanel._ins.SendMessage(
                ChatPanel._ins.m_LastIndex,
                GetSendMessage());

            ChatPanel._ins.NeedBottom = true;
            ChatPanel._ins.NotReadInfoNum = 0;
            if (ChatPanel._ins.Tips.activeSelf)
            {
                ChatPanel._ins.Tips.SetActive(false);
            }
        }
        else
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[5730]);
        }
    }

    /// <summary>
    /// The private field is checked first, so when both are active only it is cleared.
    /// </summary>
    public void ClearInputFieldText()
    {
        if (InputField_Private.gameObject.activeSelf)
        {
            InputField_Private.text = string.Empty;
        }
        else if (InputField_Other.gameObject.activeSelf)
        {
            InputField_Other.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns null when neither input field is active.
    /// </summary>
    string GetSendMessage()
    {
        string curStr = null;
        if (InputField_Private.gameObject.activeSelf)
        {
            curStr = InputField_Private.text;
        }
        else if (InputField_Other.gameObject.activeSelf)
        {
            curStr = InputField_Other.text;
        }
        return curStr;
    }

    /// <summary>
    /// Group 5 shows the player-name label and private field; other groups use the general field.
    /// Text typed in the field being hidden is copied across so switching groups keeps the draft.
    /// Example: group 2 shows the general field, the Other send art and the label from string 5502.
    /// </summary>
    public void InitBottom(int groupIndex)
    {
        CurrentGroupIndex = groupIndex;

        if (groupIndex == 5)
        {
            ChannelType.gameObject.SetActive(true);
            PlayerName.gameObject.SetActive(true);
            InputField_Private.gameObject.SetActive(true);

            if (InputField_Other.gameObject.activeSelf)
            {
                InputField_Private.text = InputField_Other.text;
                InputField_Other.gameObject.SetActive(false);
            }

            Singleton<CommonFunc>.Instance.SetInputFieldSelect(InputField_Private);
        }
        else
        {
            ChannelType.gameObject.SetActive(true);
            PlayerName.gameObject.SetActive(false);
            InputField_Other.gameObject.SetActive(true);

            if (InputField_Private.gameObject.activeSelf)
            {
                InputField_Other.text = InputField_Private.text;
                InputField_Private.gameObject.SetActive(false);
            }

            Singleton<CommonFunc>.Instance.SetInputFieldSelect(InputField_Other);
        }

        if (groupIndex == 0)
        {
            SendBut.transform.Find("World").gameObject.SetActive(true);
            SendBut.transform.Find("Other").gameObject.SetActive(false);
        }
        else
        {
            SendBut.transform.Find("World").gameObject.SetActive(false);
            SendBut.transform.Find("Other").gameObject.SetActive(true);
        }

        string channelName = null;
        switch (groupIndex)
        {
            case 0:
                channelName = Wars_Values.stringsDic[5501];
                break;
            case 1:
                channelName = Wars_Values.stringsDic[5732];
                break;
            case 2:
                channelName = Wars_Values.stringsDic[5502];
                break;
            case 3:
                channelName = Wars_Values.stringsDic[5503];
                break;
            case 4:
                channelName = Wars_Values.stringsDic[5504];
                break;
            case 5:
                channelName = Wars_Values.stringsDic[5505];
                break;
            default:
                break;
        }
        // An unknown group leaves channelName null, giving an empty bracket pair.
        ChannelType.text = "[" + channelName + "]";
    }

    void Update()
    {
        OnKeyEventOnPC();
    }

    /// <summary>
    /// Skipped off PC and while a message box is open, so Return there does not send chat.
    /// </summary>
    private void OnKeyEventOnPC()
    {
        if (false == GameSetting.ins.IsPCPlatform)
        {
            return;
        }

        if (MessageBox.ins.m_RootObj.activeSelf)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnSendMsgClick(null);
        }
    }

    void updateChatChannelEvent(
        MsgClass.Ans_Chat curChatInfo)
    {
        if (curChatInfo.channel == ChangeGroupIndexToChannelID(CurrentGroupIndex))
        {
            if (InputField_Private.gameObject.activeSelf)
            {
                Singleton<CommonFunc>.Instance.SetInputFieldSelect(InputField_Private);
            }

            if (InputField_Other.gameObject.activeSelf)
            {
                Singleton<CommonFunc>.Instance.SetInputFieldSelect(InputField_Other);
            }
        }
    }


    /// <summary>
    /// Maps UI group order to server channel IDs; for example group 4 becomes channel 5, and any
    /// value outside 0 to 5 gives -1.
    /// </summary>
    public int ChangeGroupIndexToChannelID(
        int curGroupIndex)
    {
        int channelID = -1;
        switch (curGroupIndex)
        {
            case 0:
                channelID = 1;
                break;
            case 1:
                channelID = 6;
                break;
            case 2:
                channelID = 0;
                break;
            case 3:
                channelID = 2;
                break;
            case 4:
                channelID = 5;
                break;
            case 5:
                channelID = 4;
                break;

            default:
                break;
        }
        return channelID;
    }

}
