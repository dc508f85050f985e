using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// One TCP connection to the game server. A frame is a 4-byte big-endian body length, a 4-byte
/// big-endian event code and the UTF-8 JSON body; a background thread reads them.
/// </summary>
public class SocketTcp
{
    /// <summary>Largest body accepted from the server.</summary>
    public const int MaxBodyLength = 16 * 1024 * 1024;

    private readonly object m_SendLock = new object();
    private TcpClient m_Client;
    private NetworkStream m_Stream;
    private volatile bool m_Closed;

    public SocketTcp(string host, int port)
    {
        Host = host;
        Port = port;
    }

    /// <summary>A frame arrived (on the receive thread): the socket, the event code and the body.</summary>
    public event Action<SocketTcp, int, string> FrameReceived;

    /// <summary>The connection broke after it was made (on the receive thread).</summary>
    public event Action<SocketTcp, Exception> Error;

    /// <summary>The server closed the connection (on the receive thread).</summary>
    public event Action<SocketTcp> Closed;

    public string Host { get; private set; }

    public int Port { get; private set; }

    /// <summary>Connected and not closed.</summary>
    public bool IsConnected
    {
        get { return m_Stream != null && !m_Closed; }
    }

    /// <summary>Connects, blocking at most timeoutMs; throws when refused, timed out or closed meanwhile.</summary>
    public void Connect(int timeoutMs)
    {
        TcpClient client = new TcpClient();
        client.NoDelay = true;
        m_Client = client;
        try
        {
            using (CancellationTokenSource cts = new CancellationTokenSource(timeoutMs))
            {
                client.ConnectAsync(Host, Port, cts.Token).AsTask().GetAwaiter().GetResult();
            }
        }
        catch (OperationCanceledException)
        {
            client.Close();
            throw new TimeoutException("Connecting to " + Host + ":" + Port + " timed out after " + timeoutMs + " ms");
        }
        catch
        {
            client.Close();
            throw;
        }
        if (m_Closed)
        {
            client.Close();
            throw new ObjectDisposedException("SocketTcp", "Closed while connecting");
        }
        m_Stream = client.GetStream();
    }

    /// <summary>Starts the background thread that reads frames until the connection ends.</summary>
    public void StartReceiving()
    {
        Thread thread = new Thread(ReceiveLoop);
        thread.IsBackground = true;
        thread.Name = "SocketTcp " + Host + ":" + Port;
        thread.Start();
    }

    /// <summary>Writes one frame; throws when not connected or the write fails.</summary>
    public void Send(int eventCode, string json)
    {
        NetworkStream stream = m_Stream;
        if (stream == null || m_Closed)
        {
            throw new InvalidOperationException("SocketTcp is not connected");
        }
        lock (m_SendLock)
        {
            WriteFrame(stream, eventCode, json);
        }
    }

    /// <summary>Writes one frame (4-byte big-endian body length, 4-byte big-endian event code, UTF-8
    /// JSON body) in a single write.</summary>
    public static void WriteFrame(Stream stream, int eventCode, string json)
    {
        byte[] body = Encoding.UTF8.GetBytes(json ?? string.Empty);
        byte[] frame = new byte[8 + body.Length];
        WriteInt32BigEndian(frame, 0, body.Length);
        WriteInt32BigEndian(frame, 4, eventCode);
        Buffer.BlockCopy(body, 0, frame, 8, body.Length);
        stream.Write(frame, 0, frame.Length);
    }

    /// <summary>Reads one frame; false on a clean end of stream between frames.</summary>
    public static bool ReadFrame(Stream stream, out int eventCode, out string json)
    {
        byte[] header = new byte[8];
        eventCode = 0;
        json = null;
        if (!ReadExactly(stream, header, true))
        {
            return false;
        }
        int length = ReadInt32BigEndian(header, 0);
        eventCode = ReadInt32BigEndian(header, 4);
        if (length < 0 || length > MaxBodyLength)
        {
            throw new InvalidDataException("Bad frame length " + length + " (event code " + eventCode + ")");
        }
        byte[] body = new byte[length];
        ReadExactly(stream, body, false);
        json = Encoding.UTF8.GetString(body);
        return true;
    }

    /// <summary>Closes the connection; raises no event.</summary>
    public void Close()
    {
        m_Closed = true;
        TcpClient client = m_Client;
        if (client != null)
        {
            client.Close();
        }
    }

    private void ReceiveLoop()
    {
        try
        {
            int code;
            string json;
            while (ReadFrame(m_Stream, out code, out json))
            {
                if (FrameReceived != null)
                {
                    FrameReceived(this, code, json);
                }
            }
            if (!m_Closed)
            {
                m_Closed = true;
                if (Closed != null)
                {
                    Closed(this);
                }
            }
        }
        catch (Exception e)
        {
            if (m_Closed)
            {
                return;
            }
            m_Closed = true;
            if (m_Client != null)
            {
                m_Client.Close();
            }
            if (Error != null)
            {
                Error(this, e);
            }
        }
    }

    /// <summary>Fills the buffer; false on a clean end of stream before the first byte when allowed.</summary>
    private static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
            {
                if (read == 0 && endAllowed)
                {
                    return false;
                }
                throw new EndOfStreamException("Connection ended inside a frame");
            }
            read += n;
        }
        return true;
    }

    private static int ReadInt32BigEndian(byte[] buffer, int offset)
    {
        return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
    }

    private static void WriteInt32BigEndian(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }
}
