// Stand-in for the game's servers (web login service and game server): what the game server keeps of a player.
using System;

namespace GameServerStandIn
{
    /// <summary>
    /// A player on the game servers, created at the first game login of an account. Later requests
    /// (money, armor, officers ...) add their fields here.
    /// </summary>
    public class PlayerState
    {
        public const int StartLevel = 1;
        public const int StartMoney = 1000;

        public int PlayerID;
        public int UserID;
        public string Name;
        /// <summary>Tutorial progress; 0 for a new player.</summary>
        public int Progress;
        public int Level = StartLevel;
        public int Money = StartMoney;
        /// <summary>The server whose battle the player was last in, 0 for none.</summary>
        public int LastBattleServerID;
        public DateTime CreateTime;
    }
}
