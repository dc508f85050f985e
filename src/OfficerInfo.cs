namespace MsgClass
{
    /// <summary>
    /// An officer the player owns (the fields of WarsOfficerInfo.SetItem).
    /// </summary>
    public class OfficerInfo
    {
        public int dataID;
        public int officerID;
        public int level;
        public int exp;
        public int upType;
        public int skilful;
        public int dock;
        public int lastShipClass;
        public int nowLvBreak;
        public int sets;

        /// <summary>The officer as the panels read it.</summary>
        public NFLCfg.WarsOfficerInfo ToOfficerInfo()
        {
            NFLCfg.WarsOfficerInfo info = new NFLCfg.WarsOfficerInfo();
            info.SetItem(officerID, dataID, level, exp, upType, skilful, dock, lastShipClass, nowLvBreak, sets);
            return info;
        }
    }
}
