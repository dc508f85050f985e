namespace MsgClass
{
    /// <summary>
    /// Request: put an officer on the ship in a dock, in a slot (setsID); param 1 keeps its skillful for silver; upType a ShipOfficerPanel.OpenPanelType.
    /// </summary>
    public class Req_UpOfficer
    {
        public int dataID;
        public int dockID;
        public int setsID;
        public int param;
        public int upType;
    }
}
