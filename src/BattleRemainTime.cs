/*
 * Displays the battle's remaining time as a minutes:seconds countdown. Start sends a
 * RefreshRemainTime request, and Show, given the remaining seconds, registers a per-second
 * TimeSystem alarm clock whose tick and time-up callbacks both update the text. At exactly 120
 * seconds left the music switches to HeavyFighting05, unless the battle type is 1 or that track is
 * already playing. The clock id is tracked so the clock can be removed when this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;


public class BattleRemainTime : MonoBehaviour {

    public Text m_TimeText;

    public int m_RemainTime;

    public bool m_IsBattleOver;

    const float m_PerTime = 1f;
    public float m_CurTime;

    private int m_ClockId = -1;

    void Start ()
    {
        NetManager.Send(new MsgClass.Req_RefreshRemainTime(), CToSEventCode.RefreshRemainTime, null);
    }


    //得到剩余时间后，开始倒计时
    public void Show(int remainTime)
    {
        TimeSystem.AlarmClock battleRemainTimeClock = new TimeSystem.AlarmClock();
        battleRemainTimeClock.TickType = TimeSystem.AlarmClock.AlarmTickType.BySec;             //every 1 second call once
        battleRemainTimeClock.CountSeconds = remainTime;
        battleRemainTimeClock.TickCallback = TimerCallBack;
        battleRemainTimeClock.TimeUpCallback = TimerCallBack;
        battleRemainTimeClock.RemoveAlarmCallback = RemoveCallBack;
        // The id is kept so OnDestroy can cancel the clock; RemoveCallBack resets it to -1 once
        // the clock is removed elsewhere.
        m_ClockId = TimeSystem.Instance.AddAlarmClock(ref battleRemainTimeClock);
    }

    private void RemoveCallBack(int id)
    {
        if (id == m_ClockId)
        {
            m_ClockId = -1;
        }
    }

    private void TimerCallBack(double remainTime,object extraArg)
    {
        // The double is truncated toward zero, then split into minutes and zero-padded seconds;
        // for example, 125.7 gives 125, shown as 02:05.
        int remainTime_int = (int)remainTime;
        int min = remainTime_int / 60;
        int sec = remainTime_int % 60;
        m_TimeText.text = min.ToString("D2") + ":" + sec.ToString("D2");

        if (remainTime_int == 120)          //当剩余时间为2分钟时，2分钟警报
        {
            if (Wars_Values.CombatData.battleType == 1)
                return;

            if (SourceManager3.ins != null && SourceManager3.ins.CurrentMusicAudioObj != null)
            {
                if (SourceManager3.ins.CurrentMusicAudioObj.name.Equals("HeavyFighting05") && SourceManager3.ins.CurrentMusicAudioObj.IsPlaying())
                {
                    return;
                }
                SourceManager3.ins.PlayMusic("HeavyFighting05");
            }
        }
  
    }

    void OnDestroy()
    {
        // An id of -1 means no clock is registered or it was already removed; the null check
        // covers TimeSystem.Instance being gone at destroy time.
        if (m_ClockId >= 0 && TimeSystem.Instance != null)
        {
            TimeSystem.Instance.RemoveAlarmClock(m_ClockId);
            m_ClockId = -1;
        }
    }
}
