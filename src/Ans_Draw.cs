using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Answer to Req_Draw: what the draw gave, and whether the officer quarters are now full.
    /// </summary>
    public class Ans_Draw
    {
        public int drawID;
        public List<GoodsInfo> goodsInfo = new List<GoodsInfo>();
        public bool isBagFull;
    }
}
