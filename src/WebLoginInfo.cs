/*
 * Plain data holder marked [Serializable] so that a serializer such as Unity's JsonUtility can
 * fill and write it by field name; it has no logic of its own. Field names must match the data's
 * keys exactly, including case.
 */
using System;

/// <summary>
/// What the web login service answers for an account, plus the client details sent on with it to
/// the game server.
/// </summary>
[Serializable]
public class WebLoginInfo
{
    public int ret;
    public int expireTime;
    public string key;
    public WebPlayerInfo playerInfo;
    public WebUserInfo userInfo;

    public string channel;
    public string imei;
    public int sex;
    public string version;
    public string resourceVer;
    public string apkVersion;
    public int localLanguage;

    /// <summary>
    /// The nested classes need their own [Serializable] attribute for Unity's serializer to fill
    /// the playerInfo and userInfo fields; without it those fields stay unset.
    /// </summary>
    [Serializable]
    public class WebPlayerInfo
    {
        public string PlayerID;
        public string UserID;
        public string Identity;
    }

    /// <summary>
    /// Every field here is a string, including amounts, times and ids, so values arrive unparsed
    /// and callers must convert them themselves.
    /// </summary>
    [Serializable]
    public class WebUserInfo
    {
        public string Amount;
        public string CreateTime;
        public string Email;
        public string EmailStatus;
        public string GameID;
        public string GameName;
        public string Gender;
        public string IDCard;
        public string LastLoginIp;
        public string LastLoginTime;
        public string LoginName;
        public string Mobile;
        public string NickName;
        public string Password;
        public string PlatID;
        public string PlatType;
        public string QQ;
        public string Status;
        public string TrueName;
        public string UserID;
        public string mPwd;
    }
}
