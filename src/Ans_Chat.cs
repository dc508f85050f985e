namespace MsgClass
{
    /// <summary>
    /// A chat line the server passes on: its channel, who said it and what.
    /// </summary>
    public class Ans_Chat
    {
        public int channel;
        public string fromPlayerName;
        public string msg;
    }
}
