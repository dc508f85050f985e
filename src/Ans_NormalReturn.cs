namespace MsgClass
{
    /// <summary>
    /// A plain answer: 0 for success.
    /// </summary>
    public class Ans_NormalReturn
    {
        public int retCode;
    }
}
