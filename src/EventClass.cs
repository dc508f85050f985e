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

    // Listeners of the game server's frames, by event code. (Error listeners for
    // SToCEventCode.ErrorMes answers are wired by a later part.)
    private static readonly Dictionary<SToCEventCode, List<DelegateSessionData>> m_Listeners =
        new Dictionary<SToCEventCode, List<DelegateSessionData>>();

    /// <summary>Calls callback with every frame of the code the game server sends.</summary>
    public static void AddListener(SToCEventCode code, DelegateSessionData callback)
    {
        if (callback == null)
        {
            return;
        }
        List<DelegateSessionData> list;
        if (!m_Listeners.TryGetValue(code, out list))
        {
            list = new List<DelegateSessionData>();
            m_Listeners[code] = list;
        }
        list.Add(callback);
    }

    /// <summary>Stops calling callback for the code (safe while a frame is being dispatched).</summary>
    public static void RemoveListener(SToCEventCode code, DelegateSessionData callback)
    {
        List<DelegateSessionData> list;
        if (callback != null && m_Listeners.TryGetValue(code, out list))
        {
            list.Remove(callback);
        }
    }

    /// <summary>Hands a received frame to the listeners of its code (NetManager calls it on the main thread).
    /// A listener removed by an earlier one during the same dispatch is not called.</summary>
    public static void Dispatch(SessionData data)
    {
        List<DelegateSessionData> list;
        if (data == null || !m_Listeners.TryGetValue(data.EventCode, out list) || list.Count == 0)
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
