// Stand-in for the game's servers (web login service and game server): reading and writing TCP frames.
using System;
using System.IO;
using System.Text;

namespace GameServerStandIn
{
    /// <summary>
    /// Frames of the game protocol: 4-byte big-endian body length N, 4-byte big-endian event code,
    /// N bytes of UTF-8 JSON.
    /// </summary>
    public static class FrameIO
    {
        public const int MaxBodyLength = 1024 * 1024;

        /// <summary>Reads one frame; false on a clean end of stream between frames.</summary>
        public static bool Read(Stream stream, out int code, out string body)
        {
            code = 0;
            body = null;
            byte[] header = new byte[8];
            if (!Fill(stream, header, true))
            {
                return false;
            }
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            code = (header[4] << 24) | (header[5] << 16) | (header[6] << 8) | header[7];
            if (length < 0 || length > MaxBodyLength)
            {
                throw new InvalidDataException("Bad frame length " + length);
            }
            byte[] data = new byte[length];
            Fill(stream, data, false);
            body = Encoding.UTF8.GetString(data);
            return true;
        }

        /// <summary>Writes one frame in a single write.</summary>
        public static void Write(Stream stream, int code, string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
            byte[] frame = new byte[8 + data.Length];
            Put(frame, 0, data.Length);
            Put(frame, 4, code);
            Buffer.BlockCopy(data, 0, frame, 8, data.Length);
            stream.Write(frame, 0, frame.Length);
        }

        private static void Put(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static bool Fill(Stream stream, byte[] buffer, bool endAllowed)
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
    }
}
