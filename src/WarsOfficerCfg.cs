using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// A config officer: nation, job, rank, the officer it is promoted to and the cost tables
    /// (WarsOfficerTransfer) of its promotion and of each level-cap break.
    /// </summary>
    public class WarsOfficerCfg
    {
        public int ID;
        public int Nation;
        public PHSDB.OfficerData.PositionType Job;
        public int Rank;
        public int RankLimit;
        public int TransferID;
        public int TransferItem;
        public List<int> LvBreak;
        public List<int> LvBreakItem;
        public List<int> PropertyID;
        public List<float> Property;
        public List<float> GrowUpRate;
        public List<int> SkillID;
        public string MiniIconID;

        private WarsOfficerInfo m_OfficerData;

        /// <summary>The officer as a new card shows it: level 1, skillful 10, on no ship.</summary>
        public WarsOfficerInfo OfficerData
        {
            get
            {
                if (m_OfficerData == null)
                {
                    m_OfficerData = new WarsOfficerInfo();
                    m_OfficerData.SetItem(ID, -1, 1, 0, 0, 10, -1, -1, 0, -1);
                }
                return m_OfficerData;
            }
        }
    }
}
