using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// A squad's state (status 0 on deck, 1 preparing, 2 taking off or flying, 3 landing, 4 lost) with
    /// its planes, weapons, HP, hangars and times (server seconds).
    /// </summary>
    public class Ans_PlaneSquadStatus
    {
        public int seatID;
        public int setID;
        public int status;
        public int HP;
        public int shipPlaneIndex;
        public int shipPlaneCount;
        public int shipPlaneWeaponIndex;
        public int shipPlaneWeaponCount;
        public bool isPlugFuel;
        public int landingRunwayID = -1;
        public int endFlyTime;
        public int endPreparetionTime;
        public int deathReason;
        public List<PlanePreparationInfo> planePreparationInfos = new List<PlanePreparationInfo>();
    }
}
