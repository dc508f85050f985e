// Stand-in for the game's servers (web login service and game server): one listed game server and its TCP listener.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary>
    /// One game server of the server list, listening on its own port on 127.0.0.1. Its load (Num) is
    /// the players of other regions it is set to carry (BaseLoad) plus the players logged in here;
    /// RealStatus follows the load: 1 smooth below half the capacity, 2 hot below 80 %, else 3 crowded.
    /// </summary>
    public class GameTcpServer
    {
        private readonly GameServer m_Hub;
        private readonly TcpListener m_Listener;
        private readonly List<ClientSession> m_Sessions = new List<ClientSession>();
        private volatile bool m_Stopped;

        public GameTcpServer(GameServer hub, int serverID, string serverName, int capacity, int baseLoad, int manualStatus, int port)
        {
            m_Hub = hub;
            ServerID = serverID;
            ServerName = serverName;
            Capacity = capacity;
            BaseLoad = baseLoad;
            ManualStatus = manualStatus;
            OpenTime = hub.Now;
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Name = "GameServer " + serverID + " accept";
            thread.Start();
        }

        public int ServerID { get; private set; }

        public string ServerName { get; set; }

        public int Port { get; private set; }

        public int Capacity { get; set; }

        /// <summary>Players counted on this server besides the ones logged in here.</summary>
        public int BaseLoad { get; set; }

        /// <summary>The operator's state: -1 none (RealStatus counts), 0 maintenance, 1..3 forced.</summary>
        public int ManualStatus { get; set; }

        /// <summary>The client version this server serves; null for any.</summary>
        public string Version { get; set; }

        public DateTime OpenTime { get; private set; }

        public bool InMaintenance
        {
            get { return ManualStatus == 0; }
        }

        /// <summary>Players logged in on this server.</summary>
        public int OnlineCount
        {
            get
            {
                lock (m_Sessions)
                {
                    int count = 0;
                    foreach (ClientSession s in m_Sessions)
                    {
                        if (s.Player != null)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }
        }

        public int Num
        {
            get { return BaseLoad + OnlineCount; }
        }

        public int RealStatus
        {
            get
            {
                double load = Capacity <= 0 ? 1.0 : (double)Num / Capacity;
                return load < 0.5 ? 1 : load < 0.8 ? 2 : 3;
            }
        }

        /// <summary>The state the client shows: ManualStatus when set, else RealStatus.</summary>
        public int ShownStatus
        {
            get { return ManualStatus < 0 ? RealStatus : ManualStatus; }
        }

        /// <summary>The open connections.</summary>
        public List<ClientSession> Sessions
        {
            get
            {
                lock (m_Sessions)
                {
                    return new List<ClientSession>(m_Sessions);
                }
            }
        }

        public void KickPlayer(int playerID, ClientSession except)
        {
            foreach (ClientSession s in Sessions)
            {
                if (s != except && s.Player != null && s.Player.PlayerID == playerID)
                {
                    m_Hub.WriteLog("server " + ServerID + ": player " + playerID + " logged in elsewhere, closing the old connection");
                    s.Close();
                }
            }
        }

        public void Stop()
        {
            m_Stopped = true;
            m_Listener.Stop();
            foreach (ClientSession s in Sessions)
            {
                s.Close();
            }
        }

        internal void Remove(ClientSession session)
        {
            lock (m_Sessions)
            {
                m_Sessions.Remove(session);
            }
        }

        private void AcceptLoop()
        {
            while (!m_Stopped)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    if (m_Stopped)
                    {
                        return;
                    }
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                ClientSession session = new ClientSession(m_Hub, this, client);
                lock (m_Sessions)
                {
                    m_Sessions.Add(session);
                }
                session.Start();
            }
        }
    }
}
