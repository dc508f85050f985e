namespace MsgClass
{
    /// <summary>
    /// A ship's seat and its battle data at the battle's end.
    /// </summary>
    public class PlayerOverInfo
    {
        public int seatID;
        public PlayerBattleData battleInfo;
    }
}
