using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat panel: a tab per channel group, the list of chat lines (an admin's lines in their own
/// row) and the bottom bar that sends. Lines that arrive while the panel is closed are counted on
/// the Tips mark.
/// </summary>
public class ChatPanel : MonoBehaviour
{
    public static ChatPanel _ins;

    /// <summary>The server's admin channel, shown in AdminInfoCtrl rows.</summary>
    public const int AdminChannel = 3;

    public BottomCtrl m_Bottom;
    public GameObject[] m_GroupBtns;
    public GameObject m_CloseBtn;
    public Transform m_Content;
    public BattleInfoCtrl m_InfoRowPrototype;
    public AdminInfoCtrl m_AdminRowPrototype;
    public GameObject Tips;
    public Text m_TipsText;

    /// <summary>The channel group chosen last.</summary>
    public int m_LastIndex;
    /// <summary>The player the private group talks to.</summary>
    public string m_PrivateTarget;
    public bool NeedBottom;
    public int NotReadInfoNum;

    private readonly List<MsgClass.Ans_Chat> m_Unlisted = new List<MsgClass.Ans_Chat>();

    void Awake()
    {
        _ins = this;
        for (int i = 0; i < m_GroupBtns.Length; i++)
        {
            UIContext.Attach(m_GroupBtns[i], i);
            UGUIListener.Get(m_GroupBtns[i]).onClick = OnGroupClick;
        }
        UGUIListener.Get(m_CloseBtn).onClick = OnCloseClick;
        Singleton<ServerEventMgr>.Instance.updateChatChannel += OnChat;
    }

    void Start()
    {
        m_Bottom.InitBottom(m_LastIndex);
    }

    void OnDestroy()
    {
        Singleton<ServerEventMgr>.Instance.updateChatChannel -= OnChat;
        if (_ins == this)
        {
            _ins = null;
        }
    }

    void OnGroupClick(GameObject go)
    {
        m_LastIndex = UIContext.Get<int>(go);
        m_Bottom.InitBottom(m_LastIndex);
    }

    void OnCloseClick(GameObject go)
    {
        UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").SetVisible(false);
    }

    /// <summary>Says the text on the group's channel (to the private target in the private group);
    /// empty text is not sent.</summary>
    public void SendMessage(int groupIndex, string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        MsgClass.Req_Chat req = new MsgClass.Req_Chat();
        req.channel = m_Bottom.ChangeGroupIndexToChannelID(groupIndex);
        req.msg = text;
        req.toPlayerName = m_PrivateTarget;
        NetManager.Send(req, CToSEventCode.CToS_Chat, null);
        m_Bottom.ClearInputFieldText();
    }

    /// <summary>Lines that arrive while the panel is closed are listed when it opens.</summary>
    void OnChat(MsgClass.Ans_Chat chat)
    {
        if (!gameObject.activeInHierarchy)
        {
            m_Unlisted.Add(chat);
            ++NotReadInfoNum;
            m_TipsText.text = NotReadInfoNum.ToString();
            Tips.SetActive(true);
            return;
        }
        AddRow(chat);
    }

    void OnEnable()
    {
        foreach (MsgClass.Ans_Chat chat in m_Unlisted)
        {
            AddRow(chat);
        }
        m_Unlisted.Clear();
    }

    void AddRow(MsgClass.Ans_Chat chat)
    {
        if (chat.channel == AdminChannel)
        {
            AdminInfoCtrl row = Instantiate(m_AdminRowPrototype, m_Content);
            row.gameObject.SetActive(true);
            row.SetAdminInfoBar(chat);
        }
        else
        {
            BattleInfoCtrl row = Instantiate(m_InfoRowPrototype, m_Content);
            row.gameObject.SetActive(true);
            row.SetBattleInfoBar(chat);
        }
    }
}
