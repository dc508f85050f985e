using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

/// <summary>
/// The client's connection to the game server. Connects in the background; received frames and
/// connection events wait in a queue that the main thread drains (Pump, called by a hidden
/// behaviour's Update), so every callback and listener runs on the main thread.
/// </summary>
public static class NetManager
{
    /// <summary>Connect timeout used when ConnectAsync is given 0 or less.</summary>
    public const int DefaultConnectTimeoutMs = 10000;

    /// <summary>The web login's answer and the client details sent on with it (set by LoginPanel).</summary>
    public static WebLoginInfo loginInfo;

    private static readonly ConcurrentQueue<NetEvent> m_Queue = new ConcurrentQueue<NetEvent>();
    private static SocketTcp m_Socket;
    private static NetPumpBehaviour m_PumpBehaviour;
    private static Action m_OnConnectFail;
    private static Action m_OnConnectError;
    private static Action m_OnDisConnected;

    private enum NetEventKind
    {
        Connected,
        ConnectFail,
        Frame,
        Error,
        DisConnected,
    }

    /// <summary>
    /// Connects to host:port in the background, closing any current connection first. onConnected
    /// runs on the main thread once connected; a refused or timed-out connect raises ConnectFail.
    /// timeoutMs: connect timeout in milliseconds, 0 or less for the default.
    /// </summary>
    public static void ConnectAsync(string host, int port, Action<SocketTcp> onConnected, int timeoutMs)
    {
        EnsurePump();
        ShutDownSocket();
        int timeout = timeoutMs > 0 ? timeoutMs : DefaultConnectTimeoutMs;
        SocketTcp socket = new SocketTcp(host, port);
        socket.FrameReceived += OnFrameReceived;
        socket.Error += OnSocketError;
        socket.Closed += OnSocketClosed;
        m_Socket = socket;
        Task.Run(() =>
        {
            try
            {
                socket.Connect(timeout);
            }
            catch (Exception e)
            {
                m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.ConnectFail, Socket = socket, Exception = e });
                return;
            }
            m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.Connected, Socket = socket, OnConnected = onConnected });
            socket.StartReceiving();
        });
    }

    /// <summary>
    /// Sends msg as the JSON body of one frame with the given code. onSent runs once the frame is
    /// written (callers pass null). Without a connection the message is dropped with a warning.
    /// </summary>
    public static void Send(object msg, CToSEventCode code, Action onSent)
    {
        EnsurePump();
        SocketTcp socket = m_Socket;
        if (socket == null || !socket.IsConnected)
        {
            Debug.LogWarning("NetManager.Send: not connected, " + code + " dropped");
            return;
        }
        string json = msg == null ? "{}" : JsonMapper.ToJson(msg);
        try
        {
            socket.Send((int)code, json);
        }
        catch (Exception e)
        {
            socket.Close();
            m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.Error, Socket = socket, Exception = e });
            return;
        }
        if (onSent != null)
        {
            onSent();
        }
    }

    /// <summary>Closes the current connection; its pending frames and events are dropped and no
    /// callback is raised.</summary>
    public static void ShutDownSocket()
    {
        SocketTcp socket = m_Socket;
        m_Socket = null;
        if (socket != null)
        {
            socket.Close();
        }
    }

    /// <summary>Delivers every queued frame and connection event now, on the calling (main) thread.</summary>
    public static void Pump()
    {
        EnsurePump();
        NetEvent e;
        while (m_Queue.TryDequeue(out e))
        {
            if (e.Socket != m_Socket)
            {
                continue; // from a connection that was shut down or replaced
            }
            switch (e.Kind)
            {
                case NetEventKind.Connected:
                    if (e.OnConnected != null)
                    {
                        e.OnConnected(e.Socket);
                    }
                    break;

                case NetEventKind.Frame:
                    EventClass.Dispatch(new SessionData((SToCEventCode)e.Code, e.Body));
                    break;

                case NetEventKind.ConnectFail:
                    m_Socket = null;
                    Debug.LogWarning("NetManager: connect to " + e.Socket.Host + ":" + e.Socket.Port + " failed: " + e.Exception.Message);
                    Raise(m_OnConnectFail);
                    break;

                case NetEventKind.Error:
                    m_Socket = null;
                    e.Socket.Close();
                    Debug.LogWarning("NetManager: connection error: " + e.Exception.Message);
                    Raise(m_OnConnectError);
                    break;

                case NetEventKind.DisConnected:
                    m_Socket = null;
                    e.Socket.Close();
                    Debug.Log("NetManager: the server closed the connection");
                    Raise(m_OnDisConnected);
                    break;
            }
        }
    }

    public static void AddCallbackOnConnectFail(Action callback)
    {
        EnsurePump();
        m_OnConnectFail += callback;
    }

    public static void RemoveCallbackOnConnectFail(Action callback)
    {
        m_OnConnectFail -= callback;
    }

    public static void AddCallbackOnConnectError(Action callback)
    {
        EnsurePump();
        m_OnConnectError += callback;
    }

    public static void RemoveCallbackOnConnectError(Action callback)
    {
        m_OnConnectError -= callback;
    }

    public static void AddCallbackOnDisConnected(Action callback)
    {
        EnsurePump();
        m_OnDisConnected += callback;
    }

    public static void RemoveCallbackOnDisConnected(Action callback)
    {
        m_OnDisConnected -= callback;
    }

    private static void Raise(Action callbacks)
    {
        if (callbacks != null)
        {
            callbacks();
        }
    }

    /// <summary>Creates the hidden behaviour that pumps every frame, again after it was destroyed.</summary>
    private static void EnsurePump()
    {
        if (m_PumpBehaviour == null)
        {
            GameObject go = new GameObject("NetManager");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            m_PumpBehaviour = go.AddComponent<NetPumpBehaviour>();
        }
    }

    private static void OnFrameReceived(SocketTcp socket, int code, string body)
    {
        m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.Frame, Socket = socket, Code = code, Body = body });
    }

    private static void OnSocketError(SocketTcp socket, Exception e)
    {
        m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.Error, Socket = socket, Exception = e });
    }

    private static void OnSocketClosed(SocketTcp socket)
    {
        m_Queue.Enqueue(new NetEvent { Kind = NetEventKind.DisConnected, Socket = socket });
    }

    /// <summary>One queued frame or connection event.</summary>
    private class NetEvent
    {
        public NetEventKind Kind;
        public SocketTcp Socket;
        public int Code;
        public string Body;
        public Exception Exception;
        public Action<SocketTcp> OnConnected;
    }

    /// <summary>Drains the queue on the main thread every frame.</summary>
    private class NetPumpBehaviour : MonoBehaviour
    {
        private void Update()
        {
            Pump();
        }
    }
}
