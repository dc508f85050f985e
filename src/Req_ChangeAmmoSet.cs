using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Request: the gun sets of the seat's ship switch to their other ammo.
    /// </summary>
    public class Req_ChangeAmmoSet
    {
        public List<int> gunSetID = new List<int>();
        public int seatID;
    }
}
