namespace MsgClass
{
    /// <summary>
    /// The game server's answer to Req_Login.
    /// </summary>
    public class Ans_Login
    {
        public string playerName;
        public int progress;
        /// <summary>Server time minus client time, in milliseconds.</summary>
        public double timeOffset;
    }
}
