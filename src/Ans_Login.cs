namespace MsgClass
{
    /// <summary>
    /// The game server's answer to Req_Login.
    /// </summary>
    public class Ans_Login
    {
        public string playerName;
        public int progress;
        /// <summary>Server time minus client time, in milliseconds.</summary>
        public double timeOffset;

        /// <summary>The player's state in the lobby.</summary>
        public int level;
        public int moneyG;
        public int moneyN;
        public long lastWinTime;
        public int dockSelected;
        public double chatBanTimeStamp;
        public System.Collections.Generic.List<ShipInfo> ships;
    }

    /// <summary>
    /// A ship in one of the player's docks.
    /// </summary>
    public class ShipInfo
    {
        public int shipClass;
        public int displacement;
        public int beltArmorF;
        public int beltArmorM;
        public int beltArmorR;
        public int deckArmorF;
        public int deckArmorM;
        public int deckArmorR;
        public int nationID;
    }
}
