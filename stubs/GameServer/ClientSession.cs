// Stand-in for the game's servers (web login service and game server): one client connection to a game server.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;

namespace GameServerStandIn
{
    /// <summary>
    /// One client connection: a thread reads its frames and hands them to the request handlers; after
    /// MsgReq_Login it carries the logged-in account and player.
    /// </summary>
    public class ClientSession
    {
        private readonly GameServer m_Hub;
        private readonly TcpClient m_Client;
        private readonly NetworkStream m_Stream;
        private readonly object m_WriteLock = new object();
        private volatile bool m_Closed;

        public ClientSession(GameServer hub, GameTcpServer server, TcpClient client)
        {
            m_Hub = hub;
            Server = server;
            m_Client = client;
            m_Client.NoDelay = true;
            m_Stream = client.GetStream();
            IPEndPoint remote = client.Client.RemoteEndPoint as IPEndPoint;
            RemoteAddress = remote != null ? remote.ToString() : "?";
        }

        /// <summary>The stand-in this session belongs to.</summary>
        public GameServer Hub
        {
            get { return m_Hub; }
        }

        /// <summary>The listed server the client connected to.</summary>
        public GameTcpServer Server { get; private set; }

        public string RemoteAddress { get; private set; }

        /// <summary>The logged-in account, null before MsgReq_Login succeeds.</summary>
        public Account Account { get; private set; }

        /// <summary>The logged-in player, null before MsgReq_Login succeeds.</summary>
        public PlayerState Player { get; private set; }

        public bool IsClosed
        {
            get { return m_Closed; }
        }

        internal void Start()
        {
            Thread thread = new Thread(ReadLoop);
            thread.IsBackground = true;
            thread.Name = "GameServer session " + RemoteAddress;
            thread.Start();
        }

        /// <summary>Marks the session logged in.</summary>
        public void Login(Account account, PlayerState player)
        {
            Account = account;
            Player = player;
        }

        /// <summary>Sends msg as the JSON body of a frame with the code; false when the connection is gone.</summary>
        public bool Send(SToCEventCode code, object msg)
        {
            string json = msg == null ? "{}" : JsonMapper.ToJson(msg);
            return SendRaw((int)code, json);
        }

        /// <summary>Sends an ErrorMes frame: {"eventCode": the answer's SToCEventCode, "errorCode": the UI
        /// string id the client shows (0 for none), "message": text}.</summary>
        public bool SendError(SToCEventCode answerCode, string message)
        {
            return SendError(answerCode, 0, message);
        }

        public bool SendError(SToCEventCode answerCode, int errorCode, string message)
        {
            JsonData body = new JsonData();
            body["eventCode"] = (int)answerCode;
            body["errorCode"] = errorCode;
            body["message"] = message;
            m_Hub.WriteLog("server " + Server.ServerID + " -> " + RemoteAddress + ": error for " + answerCode + ": " + message);
            return SendRaw((int)SToCEventCode.ErrorMes, body.ToJson());
        }

        /// <summary>Sends the end of the stream; the connection closes once the client closes its side.</summary>
        public void Hangup()
        {
            try
            {
                m_Client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            if (m_Closed)
            {
                return;
            }
            m_Closed = true;
            m_Client.Close();
            Server.Remove(this);
        }

        private bool SendRaw(int code, string json)
        {
            if (m_Closed)
            {
                return false;
            }
            try
            {
                lock (m_WriteLock)
                {
                    SocketTcp.WriteFrame(m_Stream, code, json);
                }
                return true;
            }
            catch (Exception e)
            {
                m_Hub.WriteLog("server " + Server.ServerID + ": write to " + RemoteAddress + " failed: " + e.Message);
                Close();
                return false;
            }
        }

        private void ReadLoop()
        {
            try
            {
                int code;
                string body;
                while (!m_Closed && SocketTcp.ReadFrame(m_Stream, out code, out body))
                {
                    m_Hub.Handlers.Handle(this, code, body);
                }
            }
            catch (Exception e)
            {
                if (!m_Closed)
                {
                    m_Hub.WriteLog("server " + Server.ServerID + ": connection " + RemoteAddress + " ended: " + e.Message);
                }
            }
            finally
            {
                Close();
            }
        }
    }
}
