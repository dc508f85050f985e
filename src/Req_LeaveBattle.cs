namespace MsgClass
{
    /// <summary>
    /// Request: leave matchmaking (isForce 1 when the leader leaves).
    /// </summary>
    public class Req_LeaveBattle
    {
        public int isForce;
    }
}
