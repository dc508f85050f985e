namespace MsgClass
{
    /// <summary>
    /// Answer to Req_BreakOfficerLv: the officer whose cap was raised.
    /// </summary>
    public class Ans_BreakOfficerLv
    {
        public int dataID;
    }
}
