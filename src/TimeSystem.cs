using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game server's clock: the machine's clock corrected by the offset the server sent at login.
/// </summary>
public class TimeSystem : MonoSingleton<TimeSystem>
{
    /// <summary>Server time in unix seconds.</summary>
    public double GetServerTime()
    {
        return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + Wars_Values.p_data.timeOffset / 1000.0;
    }

    /// <summary>
    /// A countdown run by the frame loop: BySec calls TickCallback once a second with the seconds
    /// left; RemoveAlarmCallback gets the clock's id when the countdown ends and the clock goes.
    /// </summary>
    public class AlarmClock
    {
        public enum AlarmTickType
        {
            BySec,
        }

        public AlarmTickType TickType;
        /// <summary>The countdown's length in seconds.</summary>
        public float CountSeconds;
        public Action<double, object> TickCallback;
        public Action<int> RemoveAlarmCallback;
        /// <summary>The server time (unix seconds) the countdown ends at; when set, it is counted down
        /// to instead of CountSeconds.</summary>
        public double AlarmTime;
        /// <summary>Called with the seconds left (0) when the countdown ends, before RemoveAlarmCallback.</summary>
        public Action<double, object> TimeUpCallback;

        internal int m_Id;
        internal double m_TimeLeft;
        internal double m_SinceTick;
    }

    private readonly List<AlarmClock> m_Clocks = new List<AlarmClock>();
    private int m_LastClockId;

    /// <summary>Starts the clock; the id it returns (1 and up) removes it.</summary>
    public int AddAlarmClock(ref AlarmClock clock)
    {
        clock.m_Id = ++m_LastClockId;
        clock.m_TimeLeft = clock.AlarmTime > 0 ? clock.AlarmTime - GetServerTime() : clock.CountSeconds;
        clock.m_SinceTick = 0;
        m_Clocks.Add(clock);
        return clock.m_Id;
    }

    /// <summary>Stops the clock before its end, without calling back; an unknown id is ignored.</summary>
    public void RemoveAlarmClock(int id)
    {
        m_Clocks.RemoveAll(c => c.m_Id == id);
    }

    private void Update()
    {
        foreach (AlarmClock clock in m_Clocks.ToArray())
        {
            if (!m_Clocks.Contains(clock))
            {
                continue;
            }
            clock.m_TimeLeft -= Time.deltaTime;
            clock.m_SinceTick += Time.deltaTime;
            if (clock.m_TimeLeft <= 0)
            {
                // Dropped before the callback, which may add or remove clocks itself.
                m_Clocks.Remove(clock);
                if (clock.TimeUpCallback != null)
                {
                    clock.TimeUpCallback(0, null);
                }
                if (clock.RemoveAlarmCallback != null)
                {
                    clock.RemoveAlarmCallback(clock.m_Id);
                }
            }
            else if (clock.m_SinceTick >= 1)
            {
                clock.m_SinceTick -= 1;
                if (clock.TickCallback != null)
                {
                    // Whole seconds stay whole: the frames' float steps do not add up to exactly 1.
                    clock.TickCallback(Math.Round(clock.m_TimeLeft, 3), null);
                }
            }
        }
    }
}
