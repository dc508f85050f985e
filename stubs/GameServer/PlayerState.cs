// Stand-in for the game's servers (web login service and game server): what the game server keeps of a player.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    /// <summary>
    /// A player on the game servers, created at the first game login of an account. Later requests
    /// (money, armor, officers ...) add their fields here.
    /// </summary>
    public class PlayerState
    {
        /// <summary>The level the battle tutorial reaches; a new player is below it until then.</summary>
        public const int StartLevel = 1;
        public const int StartGold = 100;
        public const int StartSilver = 1000;

        public int PlayerID;
        public int UserID;
        public string Name;
        /// <summary>Tutorial progress; 0 for a new player.</summary>
        public int Progress;
        public int Level;
        public int Gold = StartGold;
        public int Silver = StartSilver;
        /// <summary>Medals and exp won in battles.</summary>
        public int Medal;
        public int Exp;
        /// <summary>Unix seconds of the last win, 0 for none.</summary>
        public long LastWinTime;
        public int DockSelected;
        /// <summary>A new player's fleet: a destroyer in dock 0 and a carrier (with its planes) in dock 1.</summary>
        public List<ShipState> Ships = new List<ShipState> { new ShipState { ShipClass = 101, Displacement = 1400, Armor = new[] { 100, 100, 100, 60, 60, 60 } }, new ShipState { ShipClass = 201, Displacement = 2400, Armor = new[] { 80, 80, 80, 40, 40, 40 } } };
        /// <summary>Whether the player waits for a battle.</summary>
        public bool InMatchmaking;
        /// <summary>The server whose battle the player was last in, 0 for none.</summary>
        public int LastBattleServerID;
        /// <summary>The battle the player is in, null for none.</summary>
        public BattleState Battle;
        public DateTime CreateTime;
        /// <summary>A new player's officers: a captain to promote, break and board (skillful from a
        /// cruiser), two cards to promote it with, and a gunner on the destroyer.</summary>
        public List<MsgClass.OfficerInfo> Officers = new List<MsgClass.OfficerInfo>
        {
            new MsgClass.OfficerInfo { dataID = 1, officerID = 1001, level = 10, skilful = 40, dock = -1, lastShipClass = 102, sets = -1 },
            new MsgClass.OfficerInfo { dataID = 2, officerID = 1001, level = 1, skilful = 10, dock = -1, lastShipClass = -1, sets = -1 },
            new MsgClass.OfficerInfo { dataID = 3, officerID = 1900, level = 1, skilful = 10, dock = -1, lastShipClass = -1, sets = -1 },
            new MsgClass.OfficerInfo { dataID = 4, officerID = 1002, level = 5, exp = 120, skilful = 30, dock = 0, lastShipClass = 101, sets = 0 },
        };
        public int NextOfficerID = 5;
        /// <summary>Items by goods ID: three level-break manuals.</summary>
        public Dictionary<int, int> Items = new Dictionary<int, int> { { 5001, 3 } };
        /// <summary>Recruit tickets by draw type: two normal ones.</summary>
        public Dictionary<int, int> Tickets = new Dictionary<int, int> { { 1, 2 } };
        /// <summary>When each skill (by skill ID) may be used again.</summary>
        public Dictionary<int, DateTime> SkillReadyTime = new Dictionary<int, DateTime>();
        /// <summary>The tasks (TaskType) the player has done.</summary>
        public HashSet<int> Achievements = new HashSet<int>();
        /// <summary>The chat ban the client is told at login (0: none; -1: for ever); a banned player's chat is refused.</summary>
        public double ChatBanTimeStamp;
        /// <summary>The gun sets whose guns fire their other ammo.</summary>
        public List<int> ChangedAmmoGunSets = new List<int>();
    }

    /// <summary>
    /// A ship in a dock: class, displacement and armor (belt fore, mid, aft, deck fore, mid, aft).
    /// </summary>
    public class ShipState
    {
        public int ShipClass;
        public int Displacement;
        public int[] Armor;
        public int NationID = 1;
    }
}
