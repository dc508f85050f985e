namespace MsgClass
{
    /// <summary>
    /// Request: raise an officer's level cap to its next stage.
    /// </summary>
    public class Req_BreakOfficerLv
    {
        public int dataID;
    }
}
