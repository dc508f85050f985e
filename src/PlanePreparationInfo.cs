namespace MsgClass
{
    /// <summary>
    /// Planes of a squad waiting in one hangar: the runway, the hangar's place in the runway's order
    /// and the number of planes.
    /// </summary>
    public class PlanePreparationInfo
    {
        public int runwayID;
        public int hangerIndex;
        public int planeCount;
    }
}
