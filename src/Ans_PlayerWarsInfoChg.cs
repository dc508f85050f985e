namespace MsgClass
{
    /// <summary>
    /// A player value changed: goodsType 1 gold, 2 silver; num is the new amount.
    /// </summary>
    public class Ans_PlayerWarsInfoChg
    {
        public int goodsType;
        public int num;
    }
}
