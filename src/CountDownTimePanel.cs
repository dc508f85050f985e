/*
 * Shows the match-waiting panel. It displays the predicted wait, counts up the time already waited
 * once per second, and shows the battle name selected in the start panel. A cancel button appears
 * for a player with no team, alone in a team, or leading the team. It stays grey through a
 * countdown set by global setting 2, and sends a leave request only after it turns normal. Leader
 * changes restart or hide that countdown. Hiding or destroying the panel stops both repeating
 * timers and clears the player's waiting flag.
 */
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;
using System;

public class CountDownTimePanel : BaseUIClass
{
    public Text m_PredictTimeText;
    public Text m_HasWaitTimeText;
    public Text m_BattleNameText;
    public Image m_CancelBtnImage;
    public Text m_CancelText;
    public Image m_BtnGrayImage;
    public Image m_BtnNormalImage;

    int m_HasWaitTime = 0;
    int m_CancelCountDownTime;
    int m_TimeCount;

    private void Awake()
    {
        AddDelegate();

        // The setting becomes a whole number of countdown ticks, one per second.
        m_CancelCountDownTime = Convert.ToInt32(Singleton<CfgMgr>.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 2).Value);
    }


    void AddDelegate()
    {
        UGUIListener.Get(m_CancelBtnImage.gameObject).onClick = OnClickCancelBtn;
        // The handler is assigned rather than added, so it replaces any other subscriber.
        // RemoveDelegate sets it back to null.
        EventClass.OnChangeTeamLeader = _receiveChangeTeamLeader;
    }


    void RemoveDelegate()
    {
        UGUIListener.Get(m_CancelBtnImage.gameObject).onClick = null;
        EventClass.OnChangeTeamLeader = null;
    }
   
    void OnDestroy()
    {
        RemoveDelegate();
        CancelInvoke("UpdateShow");
        CancelInvoke("DelayToEnableCancelBtn");
        Wars_Values.p_data.IsShowingPvpWaitTime = false;
    }


    public override void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            gameObject.SetActive(true);
            InitShow();
            Wars_Values.p_data.IsShowingPvpWaitTime = true;
        }
        else
        {
            gameObject.SetActive(false);
            CancelInvoke("UpdateShow");
            CancelInvoke("DelayToEnableCancelBtn");
            Wars_Values.p_data.IsShowingPvpWaitTime = false;
        }
    }

    void InitShow()
    {
        if (null != SourceManager3.ins)
        {
            SourceManager3.ins.PlayMusic("Tran_ MainSceneToMatchWaiting01");
        }

        // A countdown still running from an earlier show is stopped, so the new one runs alone.
        CancelInvoke("DelayToEnableCancelBtn");
        m_CancelBtnImage.sprite = m_BtnGrayImage.sprite;
        // In a team of more than one member, only the leader sees the button, and the leader is
        // the member whose memberID is 0. A player with no team, or alone in one, is treated as
        // the leader.
        if (Wars_Values.p_data.teamInfo != null && Wars_Values.p_data.teamInfo.members.Count > 1)
        {
            var currentLeader = Wars_Values.p_data.teamInfo.members.Find(t => t.memberID == 0);
            var isMyselfLeader = currentLeader.playerID == Wars_Values.p_data.id;
            if (isMyselfLeader)
            {
                m_TimeCount = m_CancelCountDownTime;
                m_CancelText.text = Wars_Values.stringsDic[102] + "(" + m_TimeCount.ToString() + ")";
                m_CancelBtnImage.gameObject.SetActive(true);
                // The first tick comes after one second, then one tick follows every second.
                InvokeRepeating("DelayToEnableCancelBtn", 1, 1);
            }
            else
            {
                m_CancelBtnImage.gameObject.SetActive(false);
            }
        }
        else
        {
            m_TimeCount = m_CancelCountDownTime;
            m_CancelText.text = Wars_Values.stringsDic[102] + "(" + m_TimeCount.ToString() + ")";
            m_CancelBtnImage.gameObject.SetActive(true);
            InvokeRepeating("DelayToEnableCancelBtn", 1, 1);
        }
    }
    /// <summary>
    /// Starting from a setting of 3, the text reads (3) and then (2), (1), (0) over three ticks. At
    /// 0 the count is dropped from the text, the sprite turns normal and the timer stops. A setting
    /// of 0 enables the button on the first tick.
    /// </summary>
    void DelayToEnableCancelBtn()
    {
        if (m_TimeCount > 0)
        {
            m_TimeCount--;
            m_CancelText.text = Wars_Values.stringsDic[102] + "(" + m_TimeCount.ToString() + ")";
        }
        if (m_TimeCount == 0)
        {
            m_CancelText.text = Wars_Values.stringsDic[102];
            m_CancelBtnImage.sprite = m_BtnNormalImage.sprite;
            CancelInvoke("DelayToEnableCancelBtn");
        }
    }
    public void Show(int predictWaitTime, int waitPlayersCount)
    {
        CancelInvoke("UpdateShow");
        // Predicted seconds become zero-padded minutes and seconds, so 125 shows as 02:05.
        int min = predictWaitTime / 60;
        int second = predictWaitTime % 60;
        m_PredictTimeText.text = min.ToString("D2") + ":" + second.ToString("D2");

        m_HasWaitTime = 0;
        m_HasWaitTimeText.text = "0" + Wars_Values.stringsDic[609] + "0" + Wars_Values.stringsDic[610];
        // Any earlier count-up was cancelled above, so only one UpdateShow timer runs, restarting
        // from zero.
        InvokeRepeating("UpdateShow", 1, 1);

        m_BattleNameText.text = UIManager.ins.GetCompByName<BattleStartPanel>("BattleStartPanel").CurSelectBattleName;
    }
    public void CanelInvokeUpdateShow()
    {
        // This uses Unity's overloaded null check, so the call does nothing once the component has
        // been destroyed.
        if (this != null)
        {
            CancelInvoke("UpdateShow");
            CancelInvoke("DelayToEnableCancelBtn");
        }
    }
    void UpdateShow()
    {
        m_HasWaitTime++;
        // Unlike the prediction, waited time is not padded. For example, 75 seconds shows 1 and
        // 15, each followed by its localized unit word.
        int min = m_HasWaitTime / 60;
        int second = m_HasWaitTime % 60;
        m_HasWaitTimeText.text = min.ToString() + Wars_Values.stringsDic[609] + second.ToString() + Wars_Values.stringsDic[610];
    }
    void OnClickCancelBtn(GameObject obj)
    {
        // The sprite itself acts as the enabled flag. A click only does something after the
        // countdown has set the normal sprite.
        if (m_CancelBtnImage.sprite == m_BtnNormalImage.sprite)
        {
            // Menu music is restored only when a menu track name has been set.
            if ((null != SourceManager3.ins) && (!SourceManager3.ins.MenuMusicName.Equals(string.Empty)))
            {
                SourceManager3.ins.PlayMusic(SourceManager3.ins.MenuMusicName);
            }
                
            //隊長後離開戰鬥
            NetManager.Send(new MsgClass.Req_LeaveBattle() { isForce = 1 }, CToSEventCode.CToS_LeaveBattle, null);

            Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.LeaveBattle);
        }
    }
    void _receiveChangeTeamLeader(int newLeaderPlayerId)
    {
        // Leader changes are ignored while the panel is hidden. InitShow re-checks leadership the
        // next time it is shown.
        if (!this.gameObject.activeSelf) return;
        // Becoming the leader shows the button and restarts the full grey countdown, even if one
        // was already running.
        if (newLeaderPlayerId == Wars_Values.p_data.id)
        {
            CancelInvoke("DelayToEnableCancelBtn");
            m_CancelBtnImage.gameObject.SetActive(true);
            m_CancelBtnImage.sprite = m_BtnGrayImage.sprite;
            m_TimeCount = m_CancelCountDownTime;
            m_CancelText.text = Wars_Values.stringsDic[102] + "(" + m_TimeCount.ToString() + ")";
            InvokeRepeating("DelayToEnableCancelBtn", 1, 1);
        }
        else
        {
            // Leadership passed to another member: as for a non-leader, no cancel button.
            CancelInvoke("DelayToEnableCancelBtn");
            m_CancelBtnImage.gameObject.SetActive(false);
        }
    }
}
