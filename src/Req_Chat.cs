namespace MsgClass
{
    /// <summary>
    /// Request: say the text on the channel; on the private channel only to the named player.
    /// </summary>
    public class Req_Chat
    {
        public int channel;
        public string msg;
        public string toPlayerName;
    }
}
