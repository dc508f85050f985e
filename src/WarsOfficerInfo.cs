using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// An officer: the data of its config officer (nation, job, rank, promotion, level caps,
    /// properties, skills) and, for an officer the player owns, its own state.
    /// </summary>
    public class WarsOfficerInfo
    {
        /// <summary>The config officer's ID; 0 while no config officer is set.</summary>
        public int ID;
        /// <summary>The owned officer's ID on the server; -1 for a config officer.</summary>
        public int ServerID = -1;
        public int Lv = 1;
        public int Exp;
        /// <summary>0 aboard as a ship officer, 1 as a pilot.</summary>
        public int UpType;
        public int Skillful = 10;
        /// <summary>The dock of the ship the officer is on; -1 for none.</summary>
        public int Dock = -1;
        /// <summary>The class of the ship the officer served on last; -1 for none.</summary>
        public int LastShipClass = -1;
        /// <summary>The index in LvBreak of the level cap in force.</summary>
        public int NowLvBreak;
        /// <summary>The officer's slot on its ship; -1 for none.</summary>
        public int Sets = -1;

        public int Nation;
        public PHSDB.OfficerData.PositionType Job;
        public int Rank;
        public int RankLimit;
        public int TransferID;
        public int TransferItem;
        public List<int> LvBreak = new List<int>();
        public List<int> LvBreakItem = new List<int>();
        public List<int> PropertyID = new List<int>();
        public List<float> Property = new List<float>();
        public List<float> GrowUpRate = new List<float>();
        public List<int> SkillID = new List<int>();
        public string MiniIconID;

        /// <summary>
        /// Takes the config officer's data and the given state; an unknown config officer leaves
        /// the record as it was (ID 0 for a new one).
        /// </summary>
        public void SetItem(int id, int serverID, int lv, int exp, int upType, int skillful, int dock, int lastShipClass, int nowLvBreak, int sets)
        {
            WarsOfficerCfg cfg = CfgMgr.Instance.GetFromUniqueDic<WarsOfficerCfg>(CfgType.WarsOfficer, id);
            if (cfg == null)
            {
                return;
            }
            ID = id;
            Nation = cfg.Nation;
            Job = cfg.Job;
            Rank = cfg.Rank;
            RankLimit = cfg.RankLimit;
            TransferID = cfg.TransferID;
            TransferItem = cfg.TransferItem;
            LvBreak = cfg.LvBreak;
            LvBreakItem = cfg.LvBreakItem;
            PropertyID = cfg.PropertyID;
            Property = cfg.Property;
            GrowUpRate = cfg.GrowUpRate;
            SkillID = cfg.SkillID;
            MiniIconID = cfg.MiniIconID;
            ServerID = serverID;
            Lv = lv;
            Exp = exp;
            UpType = upType;
            Skillful = skillful;
            Dock = dock;
            LastShipClass = lastShipClass;
            NowLvBreak = nowLvBreak;
            Sets = sets;
        }
    }
}
