using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// The server formed the battle: its id and type, whether players deploy from the map first, and
    /// every ship's player, seat, team, class and starting place; the mission (battleType 1) or the
    /// PvP scene whose win conditions apply.
    /// </summary>
    public class Ans_BattleStart
    {
        public int battleID;
        public int battleType;
        public int IsNeedDisploy;
        public List<Ans_PlayerBattleInfo> psInfoList = new List<Ans_PlayerBattleInfo>();
        public int MissionID;
        public int BattleSceneID;
    }
}
