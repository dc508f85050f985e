namespace MsgClass
{
    /// <summary>
    /// The player's recruit tickets of one draw type.
    /// </summary>
    public class PlayerDrawInfo
    {
        public int drawType;
        public int drawItemNum;
    }
}
