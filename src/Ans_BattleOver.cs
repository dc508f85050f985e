using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// The battle ended: the winning team (-1 for a draw), every ship's battle data, and what the
    /// player gained: exp, silver, medals (medalTotal: the medals held now), dropped items and
    /// officers, and the officers of the player's ship after the battle.
    /// </summary>
    public class Ans_BattleOver
    {
        public int battleID;
        public int winTeam;
        public List<PlayerOverInfo> overInfoList = new List<PlayerOverInfo>();
        public int exp;
        public int moneyN;
        public int medal;
        public int medalTotal;
        public List<DropGoodsInfo> items = new List<DropGoodsInfo>();
        public List<DropGoodsInfo> officers = new List<DropGoodsInfo>();
        public List<OfficerSettleInfo> officerSettles = new List<OfficerSettleInfo>();
    }
}
