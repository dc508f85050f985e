namespace MsgClass
{
    /// <summary>
    /// A number of goods of one kind (goodsType is a GoodsType).
    /// </summary>
    public class GoodsInfo
    {
        public int goodsID;
        public int goodsType;
        public int goodsNum;
    }
}
