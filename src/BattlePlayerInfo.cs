namespace MsgClass
{
    /// <summary>
    /// One ship of a battle: its player (0 for a ship the server sails), seat, team, class and its
    /// starting place and heading on the sea.
    /// </summary>
    public class BattlePlayerInfo
    {
        public int playerID;
        public string playerName;
        public int seatID;
        public int team;
        public int shipClass;
        public double posX;
        public double posZ;
        public double rotY;
    }
}
