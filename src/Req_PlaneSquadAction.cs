namespace MsgClass
{
    /// <summary>
    /// Request: a squad (seatID, setID) takes off, lands on the runway, or has landed.
    /// </summary>
    public class Req_PlaneSquadAction
    {
        public int seatID;
        public int setID;
        public int runwayID;
    }
}
