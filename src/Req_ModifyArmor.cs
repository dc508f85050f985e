using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Request: set the armor of the ship in a dock (belt fore, mid, aft, deck fore, mid, aft).
    /// </summary>
    public class Req_ModifyArmor
    {
        public int dockID;
        public List<int> armorValues = new List<int>();
    }
}
