using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// The server formed the battle: its id and type, whether players deploy from the map first, and
    /// every ship's player, seat, team, class and starting place.
    /// </summary>
    public class Ans_BattleStart
    {
        public int battleID;
        public int battleType;
        public int IsNeedDisploy;
        public List<BattlePlayerInfo> psInfoList = new List<BattlePlayerInfo>();
    }
}
