/*
 * Keeps one multicast delegate per event and calls it synchronously on send. AddEvent and
 * RemoveEvent combine or strip a listener through Add and Remove; SendMessageEvt looks the
 * delegate up and invokes it with the arguments, calling listeners in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The battle's message bus: senders and listeners meet by EventEnum. A send calls every listener
/// before it returns, so a sender can read what its listeners set (a skill's can-play answer).
/// </summary>
public static class MesgerEvent
{
    public enum EventEnum
    {
        ClickSelectClearID,
        Accelerated_fillingPlay,
        DistancedetectionPlay,
        DistancedetectionStop,
        Precision_shotPlay,
        Precision_shotStop,
        PullsmokePlay,
        PullsmokeStop,
        RapidMercedesPlay,
        RapidMercedesStop,
        SkillSpeedIsCanPlay,
        SkillSpeedMaintain,
        TorpedoFilledIsCanPlay,
        TorpedoFilled,
        VeiwPercepSkillIsCanPlay,
        VeiwPercepSkillPlay,
    }

    /// <summary>
    /// Only Add and Remove write here; an event with no listeners has no key at all.
    /// </summary>
    private static readonly Dictionary<EventEnum, Delegate> m_Events = new Dictionary<EventEnum, Delegate>();

    public static void AddEvent(EventEnum evt, Action listener)
    {
        Add(evt, listener);
    }

    public static void AddEvent<T>(EventEnum evt, Action<T> listener)
    {
        Add(evt, listener);
    }

    public static void AddEvent<T, U>(EventEnum evt, Action<T, U> listener)
    {
        Add(evt, listener);
    }

    public static void RemoveEvent(EventEnum evt, Action listener)
    {
        Remove(evt, listener);
    }

    public static void RemoveEvent<T>(EventEnum evt, Action<T> listener)
    {
        Remove(evt, listener);
    }

    public static void RemoveEvent<T, U>(EventEnum evt, Action<T, U> listener)
    {
        Remove(evt, listener);
    }

    public static void SendMessageEvt<T>(EventEnum evt, T arg)
    {
        // The stored delegate is cast with as, so a send whose argument types differ from the
        // registered listeners' calls nothing and raises no error; an event with no listeners does
        // the same.
        Action<T> listeners = Get(evt) as Action<T>;
        if (listeners != null)
        {
            listeners(arg);
        }
    }

    public static void SendMessageEvt<T, U>(EventEnum evt, T arg1, U arg2)
    {
        Action<T, U> listeners = Get(evt) as Action<T, U>;
        if (listeners != null)
        {
            listeners(arg1, arg2);
        }
    }

    private static Delegate Get(EventEnum evt)
    {
        Delegate listeners;
        m_Events.TryGetValue(evt, out listeners);
        return listeners;
    }

    private static void Add(EventEnum evt, Delegate listener)
    {
        // Combining with no stored delegate returns the listener itself; combining a listener of
        // another Action type under the same event throws.
        m_Events[evt] = Delegate.Combine(Get(evt), listener);
    }

    private static void Remove(EventEnum evt, Delegate listener)
    {
        // Removing the last listener drops the key; removing one that was never added leaves the
        // delegate as it was.
        Delegate rest = Delegate.Remove(Get(evt), listener);
        if (rest == null)
        {
            m_Events.Remove(evt);
        }
        else
        {
            m_Events[evt] = rest;
        }
    }
}
