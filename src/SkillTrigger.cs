/*
 * Base for skills, driving three countdowns on TimeSystem alarm clocks: guide, keep and cooldown.
 * Guid starts guide and cooldown, Play starts keep and cooldown, and StopSkill restarts the
 * cooldown. On every tick a clock writes its remaining seconds back into the matching property and
 * raises its public delegate; when it ends, its over-callback zeroes the value and frees the id.
 * IsCanPlay reads these values, and SkillInfo must be set through CreateSkill before IsInGuide or
 * Play runs.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 技能触发器
/// </summary>
[System.Serializable]
public class SkillTrigger : SkillBase {

    private WarsSkillCfg m_SkillInfo;

    private float m_GuidTime;

    private float m_KeepTime;

    private float m_SkillCDTime;

    /// <summary>
    /// Read by the CanPlay property that some subclasses return after sending a readiness event;
    /// StopCD resets it to false.
    /// </summary>
    private bool m_CanPlay;

    /// <summary>
    /// Replaced on every restart; the previous clock is removed by its id, not through this
    /// reference.
    /// </summary>
    private TimeSystem.AlarmClock _clockCD;

    private TimeSystem.AlarmClock _clockGuid;

    private TimeSystem.AlarmClock _clockKeep;

    /// <summary>
    /// Receives the remaining cooldown seconds on each tick.
    /// </summary>
    public SkillTimeDelegate TimeTickCD;

    /// <summary>
    /// Receives the clock id when the cooldown ends, before StopCD clears the state.
    /// </summary>
    public SkillTimeDelegate TimeTickCDOver;

    public SkillTimeDelegate TimeTickGuid;

    public SkillTimeDelegate TimeTickGuidOver;

    public SkillTimeDelegate TimeTickKeep;

    public SkillTimeDelegate TimeTickKeepOver;

    /// <summary>
    /// Seat of the owning ship, -1 until assigned; subclasses compare it with the player's or
    /// observer's seatID.
    /// </summary>
    public int Setid = -1;

    public int gunSetID = -1;

    public int gunbarrelID = -1;

    /// <summary>
    /// -1 means no clock. IsCD and the restart code look only for ids above 0, while StopCD removes
    /// any id of 0 or more.
    /// </summary>
    private int m_ClockidCD = -1;

    private int m_ClockidGuid = -1;

    private int m_ClockidKeep = -1;

    public virtual bool CanPlay {
        get { return m_CanPlay; }
        set { m_CanPlay = value; }
    }

    /// <summary>
    /// Overridden to true by the view and water-surface skills.
    /// </summary>
    public virtual bool IsMypush { get { return false; } }

    public WarsSkillCfg SkillInfo {
        get { return m_SkillInfo; }
    }

    public virtual float GuidTime {
        get { return m_GuidTime; }
        set { m_GuidTime = value; }
    }

    public virtual float KeepTime {
        get { return m_KeepTime; }
        set { m_KeepTime = value; }
    }

    public virtual float SkillCDTime {
        get { return m_SkillCDTime; }
        set { m_SkillCDTime = value; }
    }

    /// <summary>
    /// 开始引导
    /// </summary>
    public virtual void Guid() {
        // Both clocks start together, so the cooldown runs during the guide.
        SetGuidTime(GuidTime);
        SetCDTime(SkillCDTime);
    }

    public virtual void Play() {
        // The argument is the current KeepTime, but SetKeepTime decides whether to start from
        // SkillInfo.KeepTime.
        SetKeepTime(KeepTime);
        SetCDTime(SkillCDTime);
    }

    public virtual void StopSkill() {
        // Restarts the cooldown from SkillCDTime, which ticks have been lowering; a 10 s cooldown
        // with 4 s left gets a fresh 4 s clock.
        SetCDTime(SkillCDTime);
    }

    public virtual void Pause() {
    }

    public virtual void RePlay() {
    }

    /// <summary>
    /// Skills with no running cooldown value are left untouched; the guide and keep clocks stop
    /// without their over-callbacks.
    /// </summary>
    public void ClearSkill() {
        if (SkillCDTime <= 0) {
            return;
        }
        StopSkill();
        if (MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidGuid);
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidKeep);
        }
        // Cleared so later starts do not try to remove clocks that are already gone.
        m_ClockidGuid = m_ClockidKeep = -1;
        GuidTime = 0;
        KeepTime = 0;
        StopCD();
    }

    public virtual void StopCD() {
        if (m_ClockidCD >= 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidCD);
        }
        m_ClockidCD = -1;
        SkillCDTime = 0;
        m_CanPlay = false;
    }

    /// <summary>
    /// 判断是否可以释放
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCanPlay() {
        if (IsCD() || IsInGuide()) {
            return false;
        }
        return true;
    }

    public virtual bool IsCD() {
        // A positive remaining time or a live clock id is enough to count as cooling down.
        if (SkillCDTime > 0 || m_ClockidCD > 0) {
            return true;
        }
        return false;
    }

    public virtual bool IsInGuide() {
        // Guide counts only while the remaining time is in (0, SetupTime]; with SetupTime 5, 3 s
        // left is guide and 6 s is not.
        if (GuidTime > 0 && GuidTime <= SkillInfo.SetupTime) {
            return true;
        }
        return false;
    }

    public virtual void CreateSkill(int SkillID) {
        m_SkillInfo = CfgMgr.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, SkillID);
    }

    public virtual void CreateSkill(WarsSkillCfg SkillCfg) {
        m_SkillInfo = SkillCfg;
    }

    private void SetCDTime(float CDTime) {
        // A zero or negative duration starts nothing and leaves any running cooldown clock alone.
        if (CDTime <= 0) {
            return;
        }
        if (m_ClockidCD > 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidCD);
        }
        _clockCD = new TimeSystem.AlarmClock();
        _clockCD.TickType = TimeSystem.AlarmClock.AlarmTickType.BySec;
        // SkillCDTime takes the full duration at once, so IsCD is already true before the first
        // tick.
        _clockCD.CountSeconds = SkillCDTime = CDTime;
        _clockCD.TickCallback = UpdateCDLeftTime;
        _clockCD.RemoveAlarmCallback = CDTimeOver;
        if (MonoSingleton<TimeSystem>.Instance != null) {
            // Without a TimeSystem no clock is added, yet SkillCDTime stays set and the old id is
            // kept.
            m_ClockidCD = MonoSingleton<TimeSystem>.Instance.AddAlarmClock(ref _clockCD);
        }
    }

    private void CDTimeOver(int Clockid) {
        if (TimeTickCDOver != null) {
            // Listeners hear the end before StopCD zeroes SkillCDTime and CanPlay.
            TimeTickCDOver(Clockid);
        }
        StopCD();
    }

    private void UpdateCDLeftTime(double timeleft, object extraArg) {
        SkillCDTime = (float)timeleft;
        if (TimeTickCD != null) {
            TimeTickCD(SkillCDTime);
        }
    }

    private void SetGuidTime(float GuidTime) {
        if (GuidTime <= 0) {
            return;
        }
        if (m_ClockidGuid > 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidGuid);
        }
        _clockGuid = new TimeSystem.AlarmClock();
        _clockGuid.TickType = TimeSystem.AlarmClock.AlarmTickType.BySec;
        _clockGuid.CountSeconds = GuidTime;
        _clockGuid.TickCallback = UpdateGuidLeftTime;
        _clockGuid.RemoveAlarmCallback = GuidTimeOver;
        // Needs a live TimeSystem instance; unlike the cooldown path, there is no null check here.
        m_ClockidGuid = MonoSingleton<TimeSystem>.Instance.AddAlarmClock(ref _clockGuid);
    }

    private void GuidTimeOver(int Clockid) {
        // Zeroed before the delegate runs, so handlers already see IsInGuide as false.
        GuidTime = 0;
        if (TimeTickGuidOver != null) {
            TimeTickGuidOver(Clockid);
        }
        if (m_ClockidGuid > 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidGuid);
        }
        m_ClockidGuid = -1;
    }

    private void UpdateGuidLeftTime(double timeleft, object extraArg) {
        GuidTime = (float)timeleft;
        if (TimeTickGuid != null) {
            TimeTickGuid(GuidTime);
        }
    }

    private void SetKeepTime(float KeepTime) {
        // The gate is the configured KeepTime, so a skill with no keep time in config never starts
        // this clock, whatever the argument.
        if (SkillInfo.KeepTime <= 0) {
            return;
        }
        if (m_ClockidKeep > 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidKeep);
        }
        _clockKeep = new TimeSystem.AlarmClock();
        _clockKeep.TickType = TimeSystem.AlarmClock.AlarmTickType.BySec;
        // The KeepTime property and the clock both take the argument, so ticks later lower the
        // property from that value.
        _clockKeep.CountSeconds = this.KeepTime = KeepTime;
        _clockKeep.TickCallback = UpdateKeepLeftTime;
        _clockKeep.RemoveAlarmCallback = KeepTimeOver;
        m_ClockidKeep = MonoSingleton<TimeSystem>.Instance.AddAlarmClock(ref _clockKeep);
    }

    private void KeepTimeOver(int Clockid) {
        // Zeroed before the delegate runs, so handlers see the keep phase as finished.
        KeepTime = 0;
        if (TimeTickKeepOver != null) {
            TimeTickKeepOver(Clockid);
        }
        if (m_ClockidKeep > 0 && MonoSingleton<TimeSystem>.Instance != null) {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(m_ClockidKeep);
        }
        m_ClockidKeep = -1;
    }

    private void UpdateKeepLeftTime(double timeleft, object extraArg) {
        KeepTime = (float)timeleft;
        if (TimeTickKeep != null) {
            TimeTickKeep(KeepTime);
        }
    }
}
