namespace MsgClass
{
    /// <summary>
    /// Goods a battle dropped: an item or officer (config ID) and how many.
    /// </summary>
    public class DropGoodsInfo
    {
        public int goodsID;
        public int goodsNum;
    }
}
