using System;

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
}
