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
    }
}
