namespace NFLCfg
{
    /// <summary>
    /// One of the goods a pool (ID; several rows share it) can give.
    /// </summary>
    public class WarsRandomPackageGoodsCfg
    {
        public int ID;
        public GoodsType Type;
        public int GoodsID;
        public int Number;
    }
}
