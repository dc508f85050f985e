// Stand-in for the game's servers (web login service and game server): accounts and players in memory.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    /// <summary>
    /// Accounts (by login name, user id and SDK user id) and players (by player id), in memory.
    /// Every method locks Sync; callers doing several steps lock it too (the lock is re-entrant).
    /// </summary>
    public class ServerStore
    {
        public const int FirstUserID = 100001;
        public const int FirstPlayerID = 200001;

        /// <summary>The lock of all stored state.</summary>
        public readonly object Sync = new object();

        private readonly Dictionary<string, Account> m_ByName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, Account> m_ByUserID = new Dictionary<int, Account>();
        private readonly Dictionary<string, Account> m_BySdkUser = new Dictionary<string, Account>();
        private readonly Dictionary<int, PlayerState> m_Players = new Dictionary<int, PlayerState>();
        private int m_NextUserID = FirstUserID;
        private int m_NextPlayerID = FirstPlayerID;

        public Account FindAccount(string loginName)
        {
            lock (Sync)
            {
                Account account;
                return loginName != null && m_ByName.TryGetValue(loginName, out account) ? account : null;
            }
        }

        public Account FindAccountByUserID(int userID)
        {
            lock (Sync)
            {
                Account account;
                return m_ByUserID.TryGetValue(userID, out account) ? account : null;
            }
        }

        public Account FindSdkAccount(string sdkUserId)
        {
            lock (Sync)
            {
                Account account;
                return sdkUserId != null && m_BySdkUser.TryGetValue(sdkUserId, out account) ? account : null;
            }
        }

        /// <summary>Accounts with that bound mail address (case-insensitive).</summary>
        public List<Account> FindAccountsByEmail(string email)
        {
            lock (Sync)
            {
                List<Account> result = new List<Account>();
                foreach (Account account in m_ByName.Values)
                {
                    if (account.Email.Length > 0 && string.Equals(account.Email, email, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(account);
                    }
                }
                return result;
            }
        }

        /// <summary>A new own account, or null when the name is taken.</summary>
        public Account CreateAccount(string loginName, string pwdHash, DateTime now)
        {
            lock (Sync)
            {
                if (m_ByName.ContainsKey(loginName))
                {
                    return null;
                }
                Account account = NewAccount(loginName, now);
                account.PwdHash = pwdHash;
                account.NickName = loginName;
                return account;
            }
        }

        /// <summary>The account of an SDK user, created on first sight.</summary>
        public Account GetOrCreateSdkAccount(string sdkUserId, string userName, DateTime now, out bool created)
        {
            lock (Sync)
            {
                Account account = FindSdkAccount(sdkUserId);
                created = account == null;
                if (created)
                {
                    string name = "sdk_" + sdkUserId;
                    int suffix = 1;
                    while (m_ByName.ContainsKey(name))
                    {
                        name = "sdk_" + sdkUserId + "_" + suffix++;
                    }
                    account = NewAccount(name, now);
                    account.PwdHash = string.Empty;
                    account.PlatType = 1;
                    account.PlatID = sdkUserId;
                    account.NickName = string.IsNullOrEmpty(userName) ? name : userName;
                    m_BySdkUser[sdkUserId] = account;
                }
                return account;
            }
        }

        public PlayerState FindPlayer(int playerID)
        {
            lock (Sync)
            {
                PlayerState player;
                return m_Players.TryGetValue(playerID, out player) ? player : null;
            }
        }

        /// <summary>The account's player, created at its first game login (named after the nickname).</summary>
        public PlayerState GetOrCreatePlayer(Account account, DateTime now)
        {
            lock (Sync)
            {
                PlayerState player;
                if (!m_Players.TryGetValue(account.PlayerID, out player))
                {
                    player = new PlayerState
                    {
                        PlayerID = account.PlayerID,
                        UserID = account.UserID,
                        Name = account.NickName,
                        CreateTime = now,
                    };
                    m_Players[player.PlayerID] = player;
                }
                return player;
            }
        }

        private Account NewAccount(string loginName, DateTime now)
        {
            Account account = new Account
            {
                LoginName = loginName,
                UserID = m_NextUserID++,
                PlayerID = m_NextPlayerID++,
                CreateTime = now,
            };
            m_ByName[loginName] = account;
            m_ByUserID[account.UserID] = account;
            return account;
        }
    }
}
