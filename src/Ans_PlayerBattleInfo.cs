namespace MsgClass
{
    /// <summary>
    /// One ship of a battle: its player (0 for a ship the server sails), seat, team, ship and its
    /// starting place and heading on the sea, and what it has done in the battle so far (sent again
    /// whenever that changes).
    /// </summary>
    public class Ans_PlayerBattleInfo
    {
        public int playerID;
        public string playerName;
        public int seatID;
        public int team;
        public ShipInfo shipInfo;
        public double posX;
        public double posZ;
        public double rotY;
        public PlayerBattleData battleData = new PlayerBattleData();
    }
}
