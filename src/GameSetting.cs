using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build's settings, read from Resources/GameSetting.txt (key=value lines): the version, the web
/// login service's address, the channel and which login the build uses.
/// </summary>
public class GameSetting
{
    private static GameSetting _ins;

    public string version;
    public string LoginWebUrl;
    public string channel;
    public bool IsUseOwnLogin;

    public static GameSetting ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new GameSetting();
            }
            return _ins;
        }
    }

    private GameSetting()
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("GameSetting");
        foreach (string line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
        version = values["version"];
        LoginWebUrl = values["LoginWebUrl"];
        channel = values["channel"];
        IsUseOwnLogin = values["IsUseOwnLogin"] == "1";
    }

    /// <summary>Whether the game runs as a desktop build (keyboard shortcuts, mouse).</summary>
    public bool IsPCPlatform
    {
        get
        {
            RuntimePlatform p = Application.platform;
            return p == RuntimePlatform.WindowsPlayer || p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXPlayer
                || p == RuntimePlatform.OSXEditor || p == RuntimePlatform.LinuxPlayer || p == RuntimePlatform.LinuxEditor;
        }
    }
}
