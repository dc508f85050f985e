namespace MsgClass
{
    /// <summary>
    /// Request: a squad (seatID, setID) fires on an enemy squad (targetSeatID, targetSetID), or drops
    /// its weapons at a point heading rotY, aimed at the ship of targetSeatID (-1 none).
    /// </summary>
    public class Req_PlaneAttack
    {
        public int seatID;
        public int setID;
        public int targetSeatID;
        public int targetSetID;
        public double posX;
        public double posY;
        public double posZ;
        public double rotY;
    }
}
