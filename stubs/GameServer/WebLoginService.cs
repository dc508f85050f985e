// Stand-in for the game's servers (web login service and game server): the web login service over HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServerStandIn
{
    /// <summary>
    /// The web login service: each endpoint takes a POSTed application/x-www-form-urlencoded form and
    /// answers JSON whose values are strings except ret, expireTime and regStatus.
    /// ret codes: 0 success; -1000 invalid request (missing field, other gameId); -1001 client version
    /// not the required one. nameLogin: -1 no such account, -2 wrong password, -1002 locked.
    /// mobileReg: -1 name taken, -2 name not valid, -3 password not valid. mobileLogin (SDK): -1 sign-in
    /// failed, -2 sign-in expired, -3 key not valid, -4 account locked. applyFindPwd: -1 no such
    /// account, -2 no account with that mail address, -3 no mail address bound.
    /// allVersionServer: -1 no server for the version.
    /// </summary>
    public class WebLoginService
    {
        /// <summary>How long a key from a web login lets the game server accept the player.</summary>
        public const int KeyLifetimeSeconds = 24 * 3600;
        /// <summary>How old an SDK sign-in may be.</summary>
        public const int SdkSignInMaxAgeSeconds = 600;

        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private readonly GameServer m_Hub;
        private readonly HttpListener m_Listener;
        private readonly Dictionary<string, Func<Dictionary<string, string>, string, JsonData>> m_Routes;
        private volatile bool m_Stopped;

        public WebLoginService(GameServer hub, int port)
        {
            m_Hub = hub;
            Port = port;
            m_Routes = new Dictionary<string, Func<Dictionary<string, string>, string, JsonData>>(StringComparer.OrdinalIgnoreCase)
            {
                { "/account/nameLogin", NameLogin },
                { "/account/mobileReg", MobileReg },
                { "/account/mobileLogin", MobileLogin },
                { "/account/applyFindPwd", ApplyFindPwd },
                { "/server/allVersionServer", AllVersionServer },
            };
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Name = "GameServer web";
            thread.Start();
        }

        public int Port { get; private set; }

        public void Stop()
        {
            m_Stopped = true;
            try
            {
                m_Listener.Close();
            }
            catch (Exception)
            {
            }
        }

        private void AcceptLoop()
        {
            while (!m_Stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    if (m_Stopped)
                    {
                        return;
                    }
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = request.Url.AbsolutePath.TrimEnd('/');
                Func<Dictionary<string, string>, string, JsonData> route;
                JsonData answer;
                if (!m_Routes.TryGetValue(path, out route))
                {
                    response.StatusCode = 404;
                    answer = Error(-1000);
                }
                else
                {
                    Dictionary<string, string> form = ReadForm(request);
                    string ip = request.RemoteEndPoint != null ? request.RemoteEndPoint.Address.ToString() : string.Empty;
                    answer = route(form, ip);
                }
                m_Hub.WriteLog("web " + path + " -> ret " + answer["ret"]);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJson());
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                m_Hub.WriteLog("web request failed: " + e.Message);
                response.StatusCode = 500;
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>The query string and the urlencoded body as one set of fields.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
            ParseFields(request.Url.Query.TrimStart('?'), form);
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    ParseFields(reader.ReadToEnd(), form);
                }
            }
            return form;
        }

        private static void ParseFields(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[name] = value;
            }
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        private static JsonData Error(int ret)
        {
            JsonData answer = new JsonData();
            answer["ret"] = ret;
            return answer;
        }

        /// <summary>0, or the ret for a request of another game or a client version the service refuses.</summary>
        private int CheckClient(Dictionary<string, string> form)
        {
            if (Field(form, "gameId") != GameServer.GameId.ToString(CultureInfo.InvariantCulture))
            {
                return -1000;
            }
            string required = m_Hub.RequiredVersion;
            if (required != null && Field(form, "version") != required)
            {
                return -1001;
            }
            return 0;
        }

        /// <summary>/account/nameLogin: username + pwd of an own account.</summary>
        private JsonData NameLogin(Dictionary<string, string> form, string ip)
        {
            int check = CheckClient(form);
            string name = Field(form, "username");
            if (check != 0 || string.IsNullOrEmpty(name) || Field(form, "pwd") == null)
            {
                return Error(check != 0 ? check : -1000);
            }
            string hash = PasswordRule.ComparableHash(Field(form, "pwd"), Field(form, "isEncrypt"), m_Hub.SecretKey);
            lock (m_Hub.Store.Sync)
            {
                Account account = m_Hub.Store.FindAccount(name);
                if (account == null || account.PlatType != 0)
                {
                    return Error(-1);
                }
                if (hash == null || hash != account.PwdHash)
                {
                    return Error(-2);
                }
                if (account.Locked)
                {
                    return Error(-1002);
                }
                return LoginAnswer(account, ip, false);
            }
        }

        /// <summary>/account/mobileReg: stores a new own account with the pwd hash sent; answers as a
        /// login, with userInfo.Password (the stored hash) and userInfo.mPwd (the hash sent).</summary>
        private JsonData MobileReg(Dictionary<string, string> form, string ip)
        {
            int check = CheckClient(form);
            if (check != 0)
            {
                return Error(check);
            }
            string name = Field(form, "username");
            if (!PasswordRule.IsValidName(name))
            {
                return Error(-2);
            }
            string hash = PasswordRule.ComparableHash(Field(form, "pwd"), Field(form, "isEncrypt"), m_Hub.SecretKey);
            if (hash == null)
            {
                return Error(-3);
            }
            lock (m_Hub.Store.Sync)
            {
                Account account = m_Hub.Store.CreateAccount(name, hash, m_Hub.Now);
                if (account == null)
                {
                    return Error(-1);
                }
                m_Hub.WriteLog("web: registered " + name + " (user " + account.UserID + ", player " + account.PlayerID + ")");
                return LoginAnswer(account, ip, true);
            }
        }

        /// <summary>/account/mobileLogin: an SDK user (Ret, userId, time, key as the SDK signed them);
        /// finds or creates the account of that SDK user. regStatus is 1 when it was created now, and the
        /// answer then carries userInfo.Password and mPwd as a registration's does.</summary>
        private JsonData MobileLogin(Dictionary<string, string> form, string ip)
        {
            int check = CheckClient(form);
            if (check != 0)
            {
                return Error(check);
            }
            string userId = Field(form, "userId");
            string time = Field(form, "time");
            string key = Field(form, "key");
            long signedAt;
            if (Field(form, "Ret") != "0" || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(key)
                || !long.TryParse(time, NumberStyles.Integer, CultureInfo.InvariantCulture, out signedAt))
            {
                return Error(-1);
            }
            if (Math.Abs(m_Hub.UnixNow - signedAt) > SdkSignInMaxAgeSeconds)
            {
                return Error(-2);
            }
            if (!string.Equals(key, PasswordRule.SdkKey(userId, time), StringComparison.OrdinalIgnoreCase))
            {
                return Error(-3);
            }
            lock (m_Hub.Store.Sync)
            {
                bool created;
                Account account = m_Hub.Store.GetOrCreateSdkAccount(userId, Field(form, "username"), m_Hub.Now, out created);
                if (account.Locked)
                {
                    return Error(-4);
                }
                JsonData answer = LoginAnswer(account, ip, created);
                answer["regStatus"] = created ? 1 : 0;
                return answer;
            }
        }

        /// <summary>/account/applyFindPwd: LoginName is an account name or a mail address; a password mail
        /// goes to the account's bound address, which the answer names.</summary>
        private JsonData ApplyFindPwd(Dictionary<string, string> form, string ip)
        {
            if (Field(form, "gameId") != GameServer.GameId.ToString(CultureInfo.InvariantCulture))
            {
                return Error(-1000);
            }
            string input = (Field(form, "LoginName") ?? string.Empty).Trim();
            lock (m_Hub.Store.Sync)
            {
                Account account;
                if (input.Contains("@"))
                {
                    List<Account> found = m_Hub.Store.FindAccountsByEmail(input);
                    if (found.Count == 0)
                    {
                        return Error(-2);
                    }
                    account = found[0];
                }
                else
                {
                    account = m_Hub.Store.FindAccount(input);
                    if (account == null || account.PlatType != 0)
                    {
                        return Error(-1);
                    }
                    if (account.Email.Length == 0)
                    {
                        return Error(-3);
                    }
                }
                account.PasswordMailsSent++;
                m_Hub.WriteLog("web: password mail for " + account.LoginName + " to " + account.Email);
                JsonData answer = Error(0);
                answer["email"] = account.Email;
                return answer;
            }
        }

        /// <summary>/server/allVersionServer: the listed servers serving the client's version, their load
        /// and state now; recommendSvr is the least loaded one not in maintenance.</summary>
        private JsonData AllVersionServer(Dictionary<string, string> form, string ip)
        {
            if (Field(form, "gameId") != GameServer.GameId.ToString(CultureInfo.InvariantCulture))
            {
                return Error(-1000);
            }
            string version = Field(form, "version") ?? string.Empty;
            JsonData status = new JsonData();
            status.SetJsonType(JsonType.Array);
            GameTcpServer recommended = null;
            double recommendedLoad = double.MaxValue;
            foreach (GameTcpServer s in m_Hub.Servers)
            {
                if (s.Version != null && s.Version != version)
                {
                    continue;
                }
                int num = s.Num;
                JsonData item = new JsonData();
                item["Host"] = "127.0.0.1";
                item["ManualStatus"] = s.ManualStatus.ToString(CultureInfo.InvariantCulture);
                item["Num"] = num.ToString(CultureInfo.InvariantCulture);
                item["Port"] = s.Port.ToString(CultureInfo.InvariantCulture);
                item["RealStatus"] = s.RealStatus.ToString(CultureInfo.InvariantCulture);
                item["ServerID"] = s.ServerID.ToString(CultureInfo.InvariantCulture);
                item["ServerName"] = s.ServerName;
                item["Time"] = s.OpenTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
                item["GameID"] = GameServer.GameId.ToString(CultureInfo.InvariantCulture);
                item["Version"] = s.Version ?? version;
                status.Add(item);
                double load = s.Capacity <= 0 ? double.MaxValue : (double)num / s.Capacity;
                if (!s.InMaintenance && load < recommendedLoad)
                {
                    recommended = s;
                    recommendedLoad = load;
                }
            }
            if (recommended == null)
            {
                return Error(-1);
            }
            JsonData answer = Error(0);
            answer["recommendSvr"] = recommended.ServerID.ToString(CultureInfo.InvariantCulture);
            answer["status"] = status;
            return answer;
        }

        /// <summary>The login answer for an account: issues a new key for the game server, reports the
        /// previous login and records this one. Call with the store locked.</summary>
        private JsonData LoginAnswer(Account account, string ip, bool withPassword)
        {
            DateTime now = m_Hub.Now;
            account.Key = Guid.NewGuid().ToString("N");
            account.ExpireTime = m_Hub.UnixNow + KeyLifetimeSeconds;
            string lastLoginTime = account.LastLoginTime == DateTime.MinValue
                ? string.Empty
                : account.LastLoginTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            string lastLoginIp = account.LastLoginIp;
            account.LastLoginTime = now;
            account.LastLoginIp = ip;

            JsonData player = new JsonData();
            player["PlayerID"] = account.PlayerID.ToString(CultureInfo.InvariantCulture);
            player["UserID"] = account.UserID.ToString(CultureInfo.InvariantCulture);
            player["Identity"] = account.Identity.ToString(CultureInfo.InvariantCulture);

            JsonData user = new JsonData();
            user["Amount"] = account.Amount.ToString(CultureInfo.InvariantCulture);
            user["CreateTime"] = account.CreateTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            user["Email"] = account.Email;
            user["EmailStatus"] = account.Email.Length > 0 ? "1" : "0";
            user["GameID"] = GameServer.GameId.ToString(CultureInfo.InvariantCulture);
            user["GameName"] = GameServer.GameName;
            user["Gender"] = account.Gender;
            user["IDCard"] = account.IDCard;
            user["LastLoginIp"] = lastLoginIp;
            user["LastLoginTime"] = lastLoginTime;
            user["LoginName"] = account.LoginName;
            user["Mobile"] = account.Mobile;
            user["NickName"] = account.NickName;
            if (withPassword)
            {
                user["Password"] = account.PwdHash;
                user["mPwd"] = account.PwdHash;
            }
            user["PlatID"] = account.PlatID;
            user["PlatType"] = account.PlatType.ToString(CultureInfo.InvariantCulture);
            user["QQ"] = account.QQ;
            user["Status"] = account.Locked ? "1" : "0";
            user["TrueName"] = account.TrueName;
            user["UserID"] = account.UserID.ToString(CultureInfo.InvariantCulture);

            JsonData answer = Error(0);
            answer["expireTime"] = account.ExpireTime;
            answer["key"] = account.Key;
            answer["playerInfo"] = player;
            answer["userInfo"] = user;
            return answer;
        }
    }
}
