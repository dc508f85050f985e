using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Goods the player has just gained.
    /// </summary>
    public class Ans_NotifyShowGetGoods
    {
        public List<GoodsInfo> goodsInfo = new List<GoodsInfo>();
    }
}
