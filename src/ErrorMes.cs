namespace MsgClass
{
    /// <summary>
    /// The game server refused a request: errorCode is a UI string id, eventCode the answer it stands for.
    /// </summary>
    public class ErrorMes
    {
        public int eventCode;
        public int errorCode;
        public string message;
    }
}
