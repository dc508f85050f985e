using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Request: a carrier's squad (seatID, setID) gets ready on deck with planes of the ship's plane
    /// slot and weapons of its weapon slot (-1 none), with extra fuel (1) or not, waiting in the
    /// runways' hangars listed.
    /// </summary>
    public class Req_PlanePrepare
    {
        public int seatID;
        public int setID;
        public int shipPlaneIndex;
        public int isPlugFuel;
        public int shipPlaneWeaponIndex;
        public List<PlanePreparationInfo> planePreparationInfos = new List<PlanePreparationInfo>();
    }
}
