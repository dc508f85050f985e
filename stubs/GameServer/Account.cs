// Stand-in for the game's servers (web login service and game server): one account of the web login service.
using System;

namespace GameServerStandIn
{
    /// <summary>
    /// An account of the web login service, with the player id it owns on the game servers.
    /// </summary>
    public class Account
    {
        /// <summary>The login name (own accounts) or "sdk_" + the SDK's user id.</summary>
        public string LoginName;
        /// <summary>The comparable password hash (see PasswordRule); empty for SDK accounts.</summary>
        public string PwdHash;
        public int UserID;
        public int PlayerID;
        /// <summary>0: an ordinary player.</summary>
        public int Identity;
        /// <summary>0: own account; 1: signed in through the SDK.</summary>
        public int PlatType;
        /// <summary>The SDK's user id (SDK accounts), else empty.</summary>
        public string PlatID = string.Empty;
        public string NickName = string.Empty;
        /// <summary>Bound mail address (GameServer.BindEmail), else empty.</summary>
        public string Email = string.Empty;
        public string Mobile = string.Empty;
        public string Gender = "0";
        public string IDCard = string.Empty;
        public string QQ = string.Empty;
        public string TrueName = string.Empty;
        /// <summary>Money charged to the account on the web side.</summary>
        public int Amount;
        /// <summary>A locked account may not log in (web ret -1002, SDK ret -4).</summary>
        public bool Locked;
        public DateTime CreateTime;
        /// <summary>MinValue before the first login.</summary>
        public DateTime LastLoginTime = DateTime.MinValue;
        public string LastLoginIp = string.Empty;
        /// <summary>The key issued at the last web login, which the game server checks.</summary>
        public string Key;
        /// <summary>Unix seconds (server clock) at which Key expires.</summary>
        public int ExpireTime;
        /// <summary>Password mails sent by /account/applyFindPwd.</summary>
        public int PasswordMailsSent;
    }
}
