using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// The player's officers, items, tickets and silver that changed (all of them at login); removedIDs are officers that are gone.
    /// </summary>
    public class Ans_OfficerInfoChg
    {
        public List<OfficerInfo> officers = new List<OfficerInfo>();
        public List<int> removedIDs = new List<int>();
        public List<GoodsInfo> items = new List<GoodsInfo>();
        public List<PlayerDrawInfo> drawInfos = new List<PlayerDrawInfo>();
        public int moneyN;
    }
}
