using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// A carrier class's flight deck (WarsCarrier, id = ship class): the deck panel's prefab, the plane
    /// types and plane weapons it carries with their numbers (slot by slot), and its runways and
    /// hangars (WarsCarrierRunway, WarsCarrierHanger: the class's rows in order).
    /// </summary>
    public class WarsCarrierCfg
    {
        public int ID;
        public string DeckUIpath;
        public int[] PlaneID;
        public int[] PlaneCount;
        public int[] PlaneWeaponID;
        public int[] PlaneWeaponCount;

        private WarsCarrierRunwayCfg[] m_Runway;
        private WarsCarrierHangerCfg[] m_Hangers;

        public WarsCarrierRunwayCfg[] Runway
        {
            get
            {
                if (m_Runway == null)
                {
                    List<WarsCarrierRunwayCfg> rows = CfgMgr.Instance.GetFromMultipleDic<WarsCarrierRunwayCfg>(CfgType.WarsCarrierRunway, ID);
                    m_Runway = rows == null ? new WarsCarrierRunwayCfg[0] : rows.ToArray();
                }
                return m_Runway;
            }
        }

        public WarsCarrierHangerCfg[] Hangers
        {
            get
            {
                if (m_Hangers == null)
                {
                    List<WarsCarrierHangerCfg> rows = CfgMgr.Instance.GetFromMultipleDic<WarsCarrierHangerCfg>(CfgType.WarsCarrierHanger, ID);
                    m_Hangers = rows == null ? new WarsCarrierHangerCfg[0] : rows.ToArray();
                }
                return m_Hangers;
            }
        }
    }
}
