namespace MsgClass
{
    /// <summary>
    /// A squad's attack: for a drop, where and how many weapons (count, hitID, randomID for the
    /// spread) and the ship hit (targetSetID -1) with the damage and its HP left; for a dog-fight, the
    /// squad hit (targetSeatID, targetSetID) with its HP and planes left.
    /// </summary>
    public class Ans_PlaneAttack
    {
        public int seatID;
        public int setID;
        public int targetSeatID = -1;
        public int targetSetID = -1;
        public double posX;
        public double posY;
        public double posZ;
        public double rotY;
        public int hitID;
        public int count;
        public int randomID;
        public int damage;
        public int targetHP;
        public int remainPlanes;
    }
}
