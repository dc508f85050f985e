namespace NFLCfg
{
    /// <summary>
    /// One cost of a promotion or a level-cap break (several rows share an ID): silver, items or
    /// material officers.
    /// </summary>
    public class WarsOfficerTransferCfg
    {
        public int ID;
        public GoodsType Type;
        public int GoodsID;
        public int Number;
    }
}
