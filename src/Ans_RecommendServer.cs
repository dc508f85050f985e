namespace MsgClass
{
    /// <summary>
    /// The player's last battle still runs on another server: the id of that server.
    /// </summary>
    public class Ans_RecommendServer
    {
        public int recommendSvrID;
    }
}
