/*
 * Passes each message unchanged to Unity's Debug log at the matching level: info, warning or
 * error.
 */
using UnityEngine;

/// <summary>
/// The game's log.
/// </summary>
public static class DebugHandler
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
