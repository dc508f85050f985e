namespace MsgClass
{
    /// <summary>
    /// Answer to Req_TransRank: the promoted officer.
    /// </summary>
    public class Ans_TransRank
    {
        public int transDataID;
    }
}
