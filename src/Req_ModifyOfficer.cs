using System.Collections.Generic;

namespace MsgClass
{
    /// <summary>
    /// Request: change officers (modifyType an OfficerInventoryPanel.OfficerModifyType), e.g. take them off their ships.
    /// </summary>
    public class Req_ModifyOfficer
    {
        public List<int> dataIDs = new List<int>();
        public int modifyType;
    }
}
