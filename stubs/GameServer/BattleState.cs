// Stand-in for the game's servers (web login service and game server): a battle the game server formed.
using System;
using System.Collections.Generic;
using MsgClass;

namespace GameServerStandIn
{
    /// <summary>
    /// A battle: what its players were told at the start (every ship's seat, team, class and place),
    /// and the seat of each connected player.
    /// </summary>
    public class BattleState
    {
        public Ans_BattleStart Info;
        public readonly Dictionary<ClientSession, int> SeatOf = new Dictionary<ClientSession, int>();
        /// <summary>When the battle ends; the sunk ships' seats and when each may deploy again.</summary>
        public DateTime EndTime;
        public readonly Dictionary<int, DateTime> SunkUntil = new Dictionary<int, DateTime>();
    }
}
