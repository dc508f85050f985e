// Stand-in for the game's servers (web login service and game server): the whole stand-in, started in-process or by Program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GameServerStandIn
{
    /// <summary>
    /// The web login service and the listed game servers on 127.0.0.1, sharing one store of accounts
    /// and players. GameServer.Start(webPort, tcpPort) starts it (0 = pick a free port).
    /// </summary>
    public class GameServer : IDisposable
    {
        /// <summary>The game's id on the web login service (LoginPanel.MGameId).</summary>
        public const int GameId = 31065;
        public const string GameName = "NFL";

        private readonly List<GameTcpServer> m_Servers = new List<GameTcpServer>();
        private WebLoginService m_Web;
        private bool m_Stopped;

        private GameServer()
        {
            Store = new ServerStore();
            Handlers = new GameRequestHandlers();
            SecretKey = "YOUR_SECRET_KEY";
            Log = Console.WriteLine;
        }

        /// <summary>Accounts and players.</summary>
        public ServerStore Store { get; private set; }

        /// <summary>The game server's request handlers, by event code.</summary>
        public GameRequestHandlers Handlers { get; private set; }

        /// <summary>"http://127.0.0.1:port" of the web login service.</summary>
        public string WebUrl
        {
            get { return "http://127.0.0.1:" + m_Web.Port; }
        }

        public int WebPort
        {
            get { return m_Web.Port; }
        }

        /// <summary>The port of the first listed game server (the one the tcpPort argument names).</summary>
        public int TcpPort
        {
            get { return m_Servers[0].Port; }
        }

        /// <summary>The listed game servers: 1 smooth (tcpPort), 2 hot, 3 crowded, 4 in maintenance.</summary>
        public IList<GameTcpServer> Servers
        {
            get { return m_Servers.AsReadOnly(); }
        }

        /// <summary>How far the server clock runs ahead of this machine's clock (the client's clock).</summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>The client version the web service requires (ret -1001 otherwise); null for any.</summary>
        public string RequiredVersion { get; set; }

        /// <summary>The secret key the client mixes into password hashes (LoginPanel._secretKey).</summary>
        public string SecretKey { get; set; }

        /// <summary>Where log lines go (the console by default; null for none).</summary>
        public Action<string> Log { get; set; }

        /// <summary>The server clock (UTC).</summary>
        public DateTime Now
        {
            get { return DateTime.UtcNow + ClockOffset; }
        }

        /// <summary>The server clock in Unix seconds.</summary>
        public int UnixNow
        {
            get { return (int)(Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }
        }

        /// <summary>Starts the web service on webPort and the first game server on tcpPort (0 = a free port);
        /// the other listed servers take free ports.</summary>
        public static GameServer Start(int webPort, int tcpPort)
        {
            GameServer server = new GameServer();
            try
            {
                server.m_Servers.Add(new GameTcpServer(server, 1, "Server 1", 100, 10, -1, tcpPort));
                server.m_Servers.Add(new GameTcpServer(server, 2, "Server 2", 100, 60, -1, 0));
                server.m_Servers.Add(new GameTcpServer(server, 3, "Server 3", 100, 90, -1, 0));
                server.m_Servers.Add(new GameTcpServer(server, 4, "Server 4", 100, 0, 0, 0));
                server.m_Web = new WebLoginService(server, webPort == 0 ? FreePort() : webPort);
            }
            catch
            {
                server.Stop();
                throw;
            }
            server.WriteLog("web login service on " + server.WebUrl + ", game server 1 on port " + server.TcpPort);
            return server;
        }

        /// <summary>A listed server by id, or null.</summary>
        public GameTcpServer FindServer(int serverID)
        {
            foreach (GameTcpServer s in m_Servers)
            {
                if (s.ServerID == serverID)
                {
                    return s;
                }
            }
            return null;
        }

        public Account FindAccount(string loginName)
        {
            return Store.FindAccount(loginName);
        }

        public PlayerState FindPlayer(int playerID)
        {
            return Store.FindPlayer(playerID);
        }

        /// <summary>Binds a mail address to an account (for password mails); false for an unknown name.</summary>
        public bool BindEmail(string loginName, string email)
        {
            lock (Store.Sync)
            {
                Account account = Store.FindAccount(loginName);
                if (account == null)
                {
                    return false;
                }
                account.Email = email ?? string.Empty;
                return true;
            }
        }

        /// <summary>Closes every game connection of the player (a second login pushes the first out).</summary>
        public void KickPlayer(int playerID, ClientSession except)
        {
            foreach (GameTcpServer s in m_Servers)
            {
                s.KickPlayer(playerID, except);
            }
        }

        /// <summary>
        /// Gives the player goods (as a reward does): gold and silver are added to the stored player,
        /// and the online player is told what was gained. False when there is no such player.
        /// </summary>
        public bool GiveGoods(int playerID, List<MsgClass.GoodsInfo> goods)
        {
            PlayerState player = FindPlayer(playerID);
            if (player == null)
            {
                return false;
            }
            lock (Store.Sync)
            {
                foreach (MsgClass.GoodsInfo g in goods)
                {
                    if (g.goodsType == (int)NFLCfg.GoodsType.GOLD_MONEY)
                    {
                        player.Gold += g.goodsNum;
                    }
                    else if (g.goodsType == (int)NFLCfg.GoodsType.NORMAL_MONEY)
                    {
                        player.Silver += g.goodsNum;
                    }
                }
            }
            foreach (GameTcpServer s in m_Servers)
            {
                foreach (ClientSession session in s.Sessions.Where(x => x.Player == player))
                {
                    session.Send((SToCEventCode)NFConst.eServerToNormalScene.eSTCEC_NotifyShowGetGoods, new MsgClass.Ans_NotifyShowGetGoods { goodsInfo = goods });
                }
            }
            return true;
        }

        public void Stop()
        {
            if (m_Stopped)
            {
                return;
            }
            m_Stopped = true;
            if (m_Web != null)
            {
                m_Web.Stop();
            }
            foreach (GameTcpServer s in m_Servers)
            {
                s.Stop();
            }
            WriteLog("stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        internal void WriteLog(string line)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log("[GameServer] " + line);
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
