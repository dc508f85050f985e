using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Small helpers of the game.
/// </summary>
public static class GamePlayUtility
{
    /// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
    public static string MD5Encrypt(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>The UI string with its {0} replaced by the value.</summary>
    public static string StringReplaceDigit(int msgId, string value)
    {
        return Wars_Values.stringsDic[msgId].Replace("{0}", value);
    }

    /// <summary>The local date and time of a unix time stamp (seconds).</summary>
    public static DateTime UnixTimeStampToSpecificDateTime(double timeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStamp).ToLocalTime();
    }

    /// <summary>Where an icon's art lies under Resources.</summary>
    public enum LoadIconType
    {
        None,
        Skill,
        Item,
    }

    /// <summary>The icon's texture (Resources/Icon/&lt;type&gt;/&lt;name&gt;).</summary>
    public static UnityEngine.Texture LoadIcon(LoadIconType type, string name)
    {
        return UnityEngine.Resources.Load<UnityEngine.Texture>("Icon/" + type + "/" + name);
    }

    /// <summary>The UI string with {0}, {1} ... replaced by the values.</summary>
    public static string StringReplaceString(int msgId, params string[] values)
    {
        string text;
        Wars_Values.stringsDic.TryGetValue(msgId, out text);
        return string.Format(text ?? string.Empty, values);
    }
}
