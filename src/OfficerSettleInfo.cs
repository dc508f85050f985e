namespace MsgClass
{
    /// <summary>
    /// An officer of the player after the battle: its level, exp in that level and skillful.
    /// </summary>
    public class OfficerSettleInfo
    {
        public int dataID;
        public int level;
        public int exp;
        public int skilful;
    }
}
