namespace MsgClass
{
    /// <summary>
    /// Request: a flying squad is ready.
    /// </summary>
    public class Req_PlanePrepare
    {
    }
}
