/*
 * Base behaviour for one tutorial step, driven by GuidePlayManager. StartGuide shows the officer
 * comment looked up by MsgID and waits for a click on it. That click, or the lack of a comment,
 * highlights TargetButton and waits for the button to be clicked, and that click calls EndGuide.
 * EndGuide undoes each subscription and the highlight, deactivates the step and asks the manager
 * for the next step, with or without a progress update depending on NoSendProgress. Subclasses
 * override these methods and _selfUpdate, which Update runs every frame.
 */
using System;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GuideBase : MonoBehaviour
{
    /// <summary>
    /// Key into Wars_Values.stringsDic; the default -1 shows a comment only if the dictionary holds
    /// that key.
    /// </summary>
    public int MsgID = -1;
    public RectTransform TargetUI;
    public RectTransform TargetButton;
    public bool NeedClone = false;
    /// <summary>
    /// When true, _triggerNextGuide calls GoNextGuideNoProgressUpdate, so finishing this step's
    /// paragraph does not send progress to the server.
    /// </summary>
    public bool NoSendProgress = false;
    protected GuidePlayManager _guidePlayManager;
    /// <summary>
    /// Empty when no comment was found; EndGuide tests this to decide whether there is dialog state
    /// to clean up.
    /// </summary>
    protected string _officerComment;

    #region inheritance
    public virtual void StartGuide(GuidePlayManager mgr)
    {
        _setGuidePlayManager(mgr);
        this.gameObject.SetActive(true);
        _officerComment = string.Empty; // 初始化 _officerComment為string.Empty
        if (Wars_Values.stringsDic.TryGetValue(MsgID, out _officerComment)) //tryGetValue方法嘗試獲取與指定鍵相關聯的值，並將該值存儲在out參數中(顯示_officerComment="MsgID裡面的訊息")
        {
            _guidePlayManager.OfficerCommentText.text = _officerComment; // 指引者對話框的文本設置為_officerComment。
            UGUIListener.Get(_guidePlayManager.OfficerCommentUI.gameObject).onClick += _onClickOfficer;//指引者對話框訂閱指引者管理器的點擊事件。
            _guidePlayManager.OfficerCommentUI.gameObject.SetActive(true);// 指引者對話框被啟用
        }
        else
        {
            // With no comment the dialog step is skipped and the highlight starts at once; obj is
            // null in this case.
            _onClickOfficer(null);
        }

    }

    protected virtual void _onClickOfficer(GameObject obj)
    {
        _guidePlayManager.OfficerCommentUI.gameObject.SetActive(false);// 確保指引者對話框被關閉
        if (TargetButton != null)
        {
            Singleton<HighLightEffectWidget>.Instance.SetHighLight(NeedClone, TargetUI, TargetButton);// HighLightEffectWidget實例傳遞NeedClone、TargetUI、TargetButton 這三個參數
            UGUIListener.Get(TargetButton.gameObject).onClick += _onClickButton;
        }
        else
        {
            // A step with no TargetButton ends right after its comment is dismissed.
            EndGuide();
        }
    }

    public virtual void _onClickButton(GameObject obj)
    {
        EndGuide();
    }

    public virtual void EndGuide()
    {
        if (!string.IsNullOrEmpty(_officerComment))
        {
            _guidePlayManager.OfficerCommentText.text = string.Empty;//對話文字設置為string.Empty，表示對話被清空。
            UGUIListener.Get(_guidePlayManager.OfficerCommentUI.gameObject).onClick -= _onClickOfficer;//移除指引者管理器對點擊事件的訂閱。
            _guidePlayManager.OfficerCommentUI.gameObject.SetActive(false);// 指引者對話框被關閉
        }
        // Unsubscribes where _onClickOfficer subscribed: on TargetButton.
        if (TargetButton != null)
        {
            Singleton<HighLightEffectWidget>.Instance.CancelHighLight(TargetUI);// HighLightEffectWidget被移除高亮效果
            UGUIListener.Get(TargetButton.gameObject).onClick -= _onClickButton;//移除指引者管理器對按鈕點擊事件的訂閱。
        }
        this.gameObject.SetActive(false);// 該指引者對象被設置為不活躍
        _triggerNextGuide();
    }

    // for inheritance use
    protected virtual void _selfUpdate()
    {

    }
    #endregion inheritance

    #region private functions
    protected void _setGuidePlayManager(GuidePlayManager mgr)
    {
        _guidePlayManager = mgr;
    }

    protected void _triggerNextGuide()
    {
        if (NoSendProgress)
            _guidePlayManager.GoNextGuideNoProgressUpdate();
        else
            _guidePlayManager.GoNextGuide();
    }
    #endregion private functions

    #region unity functions
    void Awake()
    {
    }

    void Update()
    {
        _selfUpdate();
    }

    void OnDestroy()
    {
        if (TargetButton == null)
        {
            return;
        }
    }
    #endregion unity functions
}
