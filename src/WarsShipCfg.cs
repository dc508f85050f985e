namespace NFLCfg
{
    /// <summary>
    /// A ship class: its displacement limit and what armor weighs and costs.
    /// </summary>
    public class WarsShipCfg
    {
        public int ID;
        public string Name;
        public int maxDisplace;
        public int armorWeightBelt;
        public int armorWeightDeck;
        public int armorCostBelt;
        public int armorSellBelt;
        public int armorCostDeck;
        public int armorSellDeck;

        private WarsCarrierCfg[] m_PlaneData;

        /// <summary>A carrier's flight deck (from WarsCarrier); empty for a ship that carries no planes.</summary>
        public WarsCarrierCfg[] planeData
        {
            get
            {
                if (m_PlaneData == null)
                {
                    System.Collections.Generic.List<WarsCarrierCfg> rows = CfgMgr.Instance.GetFromMultipleDic<WarsCarrierCfg>(CfgType.WarsCarrier, ID);
                    m_PlaneData = rows == null ? new WarsCarrierCfg[0] : rows.ToArray();
                }
                return m_PlaneData;
            }
        }
    }
}
