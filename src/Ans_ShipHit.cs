namespace MsgClass
{
    /// <summary>
    /// A ship was damaged: the seats of the shooter and the target, the hit's type
    /// (KillMessageSlot.HitType), whether the target sank and, if so, the server time (unix
    /// seconds) at which it may deploy again.
    /// </summary>
    public class Ans_ShipHit
    {
        public int shooterSeat;
        public int targetSeat;
        public int hitType;
        public bool sunk;
        public double reviveTime;
    }
}
