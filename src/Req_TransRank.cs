using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Request: promote an officer (transDataID), using the material officers (costDataIDs).
    /// </summary>
    public class Req_TransRank
    {
        public int transDataID;
        public List<int> costDataIDs = new List<int>();
    }
}
