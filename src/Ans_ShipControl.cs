namespace MsgClass
{
    /// <summary>
    /// A ship's speed and rudder orders, as the server passes them to the battle's players.
    /// </summary>
    public class Ans_ShipControl
    {
        public int seatID;
        public double objectSpeed;
        public double turnAngle;
    }
}
