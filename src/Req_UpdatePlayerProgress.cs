namespace MsgClass
{
    /// <summary>
    /// Request: store the player's tutorial progress.
    /// </summary>
    public class Req_UpdatePlayerProgress
    {
        public int targetProgress;
    }
}
