using System;
using System.Collections.Generic;

/// <summary>
/// The game's event hub: static delegates that settings, scenes and the network raise.
/// </summary>
public static class EventClass
{
    /// <summary>Music switched on (1) or off (0) in the settings.</summary>
    public static Action<int> OnMusicSwitchChange;

    /// <summary>Sound effects switched on (1) or off (0) in the settings.</summary>
    public static Action<int> OnAudioSwitchChange;

    /// <summary>Raised once a new scene has loaded.</summary>
    public static Action OnChangeScene;

    /// <summary>The sign-in SDK's results; the SDK fills Wars_Values.playerSDKInfo first.</summary>
    public static Action OnSdkLogin;
    public static Action OnSdkLoginError;
    public static Action OnSdkLoginCancel;
    public static Action OnSdkSwitchCount;
    public static Action OnSdkSwitchCountError;
    public static Action OnSdkSwitchCountCancel;

    /// <summary>An input field's text changed (the field's index).</summary>
    public static Action<int> OnInputChange;

    /// <summary>The player's team has a new leader (the leader's player id).</summary>
    public static Action<int> OnChangeTeamLeader;

    /// <summary>The player's speed order changed (-1 full astern .. 1 full ahead).</summary>
    public static Action<float> OnDragUIPosChange;

    /// <summary>The aircraft panel was opened (true) or closed.</summary>
    public static Action<bool> OnBattleAircraftPanelOpen;

    // Listeners of the game server's frames, by event code; error listeners get the ErrorMes
    // frames that stand for the answer of their code.
    private static readonly Dictionary<SToCEventCode, List<DelegateSessionData>> m_Listeners =
        new Dictionary<SToCEventCode, List<DelegateSessionData>>();
    private static readonly Dictionary<SToCEventCode, List<DelegateSessionData>> m_ErrorListeners =
        new Dictionary<SToCEventCode, List<DelegateSessionData>>();

    /// <summary>Calls callback with every frame of the code the game server sends.</summary>
    public static void AddListener(SToCEventCode code, DelegateSessionData callback)
    {
        Add(m_Listeners, code, callback);
    }

    /// <summary>Calls callback with the game server's refusals (ErrorMes) of the answer of this code.</summary>
    public static void AddErrorListener(SToCEventCode code, DelegateSessionData callback)
    {
        Add(m_ErrorListeners, code, callback);
    }

    public static void RemoveErrorListener(SToCEventCode code, DelegateSessionData callback)
    {
        Remove(m_ErrorListeners, code, callback);
    }

    private static void Add(Dictionary<SToCEventCode, List<DelegateSessionData>> table, SToCEventCode code, DelegateSessionData callback)
    {
        if (callback == null)
        {
            return;
        }
        List<DelegateSessionData> list;
        if (!table.TryGetValue(code, out list))
        {
            list = new List<DelegateSessionData>();
            table[code] = list;
        }
        list.Add(callback);
    }

    /// <summary>Stops calling callback for the code (safe while a frame is being dispatched).</summary>
    public static void RemoveListener(SToCEventCode code, DelegateSessionData callback)
    {
        Remove(m_Listeners, code, callback);
    }

    private static void Remove(Dictionary<SToCEventCode, List<DelegateSessionData>> table, SToCEventCode code, DelegateSessionData callback)
    {
        List<DelegateSessionData> list;
        if (callback != null && table.TryGetValue(code, out list))
        {
            list.Remove(callback);
        }
    }

    /// <summary>Hands a received frame to the listeners of its code (NetManager calls it on the main thread).
    /// A listener removed by an earlier one during the same dispatch is not called.</summary>
    public static void Dispatch(SessionData data)
    {
        List<DelegateSessionData> list;
        Dictionary<SToCEventCode, List<DelegateSessionData>> listeners = m_Listeners;
        SToCEventCode code = data == null ? 0 : data.EventCode;
        if (code == SToCEventCode.ErrorMes)
        {
            listeners = m_ErrorListeners;
            code = (SToCEventCode)data.getData<MsgClass.ErrorMes>().eventCode;
        }
        if (data == null || !listeners.TryGetValue(code, out list) || list.Count == 0)
        {
            return;
        }
        DelegateSessionData[] snapshot = list.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            if (list.Contains(snapshot[i]))
            {
                snapshot[i](data);
            }
        }
    }
}
