/*
 * Shows queued message boxes one at a time through a single scene instance. Show appends to a
 * static queue and displays at once only when nothing is showing; GotoNext clears the current box
 * and ShowNext takes the queue's head, filling text, buttons and the optional input field, or
 * hides the root when the queue is empty. OK runs the box's delegate first; Cancel closes
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's message box: boxes are queued and shown one at a time; GotoNext closes the current
/// one and shows the next.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public static MessageBox ins;

    /// <summary>
    /// Static, so boxes can be queued while ins is null; Awake empties it, so boxes queued before
    /// an instance wakes are dropped.
    /// </summary>
    private static readonly List<MessageBoxInfo> _queue = new List<MessageBoxInfo>();
    private MessageBoxInfo m_Current;

    public GameObject m_RootObj;
    public GameObject m_BigWinObj;
    public Text m_ContentText;
    public GameObject m_OkBtn;
    public GameObject m_CancelBtn;
    public Text m_CancelText;
    public GameObject m_InputRoot;
    public InputField m_InputField;
    public Text m_InputTipsText;
    public Text m_PlaceholderText;

    public bool m_IsShowing
    {
        get { return m_Current != null; }
    }

    private void Awake()
    {
        ins = this;
        _queue.Clear();
        m_RootObj.SetActive(false);
        UGUIListener.Get(m_OkBtn).onClick = OnClickOk;
        UGUIListener.Get(m_CancelBtn).onClick = OnClickCancel;
    }

    private void OnDestroy()
    {
        if (ins == this)
        {
            ins = null;
        }
    }

    public static void Show(MessageBoxInfo info)
    {
        _queue.Add(info);
        // With no instance the box only waits in the queue.
        if (ins != null && ins.m_Current == null)
        {
            ins.ShowNext();
        }
    }

    /// <summary>
    /// Closes the box on show and shows the next one.
    /// </summary>
    public static void GotoNext()
    {
        if (ins != null)
        {
            ins.m_Current = null;
            ins.ShowNext();
        }
    }

    /// <summary>
    /// Closes the box of this type: the one on show, else a queued one.
    /// </summary>
    public static void GotoNext(MessageBoxType type)
    {
        if (ins != null && ins.m_Current != null && ins.m_Current.type == type)
        {
            GotoNext();
            return;
        }
        // Only the first queued box of the type is removed.
        int index = _queue.FindIndex(i => i.type == type);
        if (index >= 0)
        {
            _queue.RemoveAt(index);
        }
    }

    public GameObject GetConfirmButton()
    {
        return m_OkBtn;
    }

    private void ShowNext()
    {
        if (_queue.Count == 0)
        {
            m_RootObj.SetActive(false);
            return;
        }
        m_Current = _queue[0];
        _queue.RemoveAt(0);
        MessageBoxInfo info = m_Current;
        // contentStr wins; else a nonzero contentStrId is looked up in the string table; else the
        // text is empty.
        string content = !string.IsNullOrEmpty(info.contentStr) ? info.contentStr
            : (info.contentStrId != 0 ? Wars_Values.stringsDic[info.contentStrId] : string.Empty);
        // UI strings write line breaks as \n.
        m_ContentText.text = content.Replace("\\n", "\n");
        m_ContentText.gameObject.SetActive(info.isShowContent);
        m_OkBtn.SetActive(info.isShowOk);
        m_CancelBtn.SetActive(info.isShowCancel);
        // A null cancelStr keeps the label set for an earlier box.
        if (info.cancelStr != null)
        {
            m_CancelText.text = info.cancelStr;
        }
        m_BigWinObj.SetActive(info.IsBigWin);
        m_InputRoot.SetActive(info.isShowInput);
        if (info.isShowInput)
        {
            m_InputField.characterLimit = info.inputLengthLimit;
            m_InputField.text = info.isShowInputDefaultStr ? info.InputDefaultStr : string.Empty;
            m_PlaceholderText.text = info.isShowInputplaceholder ? info.InputDefaultStr : string.Empty;
            m_InputTipsText.text = info.inputTipsStr ?? string.Empty;
        }
        m_RootObj.SetActive(true);
    }

    private void OnClickOk(GameObject go)
    {
        MessageBoxInfo info = m_Current;
        if (info == null)
        {
            return;
        }
        // A delegate returning false keeps the box open; the second check stops a delegate that
        // already moved on to another box from closing that one too.
        if (info.okDelegate == null || info.okDelegate())
        {
            if (m_Current == info)
            {
                GotoNext();
            }
        }
    }

    private void OnClickCancel(GameObject go)
    {
        // Closes without calling okDelegate.
        GotoNext();
    }
}
