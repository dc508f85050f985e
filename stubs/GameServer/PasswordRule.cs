// Stand-in for the game's servers (web login service and game server): names, password hashes and SDK keys.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServerStandIn
{
    /// <summary>
    /// The password rule. Registration and login both send pwd = MD5(MD5(password) + secret key) as
    /// lower-case hex with isEncrypt=1; the server stores that string at registration and compares it
    /// at login. A plain password (isEncrypt not 1) is turned into the same hash with the same key.
    /// </summary>
    public static class PasswordRule
    {
        private static readonly Regex NamePattern = new Regex("^[A-Za-z0-9_.@-]{5,50}$");
        private static readonly Regex HashPattern = new Regex("^[0-9a-fA-F]{32}$");

        /// <summary>Login names: 5-50 letters, digits or _ . @ - (the client's length rule).</summary>
        public static bool IsValidName(string name)
        {
            return name != null && NamePattern.IsMatch(name);
        }

        /// <summary>The comparable hash of a sent pwd, or null when it is not a valid password.</summary>
        public static string ComparableHash(string pwd, string isEncrypt, string secretKey)
        {
            if (pwd == null)
            {
                return null;
            }
            if (isEncrypt == "1")
            {
                return HashPattern.IsMatch(pwd) ? pwd.ToLowerInvariant() : null;
            }
            if (pwd.Length < 6 || pwd.Length > 16)
            {
                return null;
            }
            return Md5Hex(Md5Hex(pwd) + secretKey);
        }

        /// <summary>The key the SDK stand-in signs its user with: MD5(userId + time).</summary>
        public static string SdkKey(string userId, string time)
        {
            return Md5Hex(userId + time);
        }

        /// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
        public static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
