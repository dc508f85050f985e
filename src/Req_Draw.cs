namespace MsgClass
{
    /// <summary>
    /// Request: recruit with a draw (WarsDrawCfg ID).
    /// </summary>
    public class Req_Draw
    {
        public int drawID;
    }
}
