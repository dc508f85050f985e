namespace MsgClass
{
    /// <summary>
    /// Log in to the game server with what the web login service issued.
    /// </summary>
    public class Req_Login
    {
        /// <summary>The key the web login answered.</summary>
        public string certStr;
        public string channel;
        /// <summary>When the key expires, as the web login answered.</summary>
        public int expireTime;
        public int identity;
        public string imei;
        public int locale;
        public int platType;
        public int playerID;
        public int sex;
        public int userID;
        public string ver;
        public string resourceVer;
    }
}
