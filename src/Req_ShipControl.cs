namespace MsgClass
{
    /// <summary>
    /// Request: the player's ship's speed (-1..1) and rudder (-1..1) orders.
    /// </summary>
    public class Req_ShipControl
    {
        public double objectSpeed;
        public double turnAngle;
    }
}
