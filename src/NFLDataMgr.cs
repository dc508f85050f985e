using UnityEngine;

/// <summary>
/// The player's saved account data, kept in PlayerPrefs.
/// </summary>
public class NFLDataMgr : Singleton<NFLDataMgr>
{
    /// <summary>The saved value, or "" when there is none.</summary>
    public string GetString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
