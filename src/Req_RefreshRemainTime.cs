namespace MsgClass
{
    /// <summary>
    /// Request: the seconds left of the player's battle (answered with Ans_RefreshRemainTime).
    /// </summary>
    public class Req_RefreshRemainTime
    {
    }
}
