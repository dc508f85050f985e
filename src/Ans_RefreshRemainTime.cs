namespace MsgClass
{
    /// <summary>
    /// The seconds left of the player's battle.
    /// </summary>
    public class Ans_RefreshRemainTime
    {
        public int remainTime;
    }
}
