namespace NFLCfg
{
    /// <summary>
    /// A recruit draw: the tickets of its type (1 normal, 2 premium) it costs, how many goods it
    /// gives and the pool (WarsRandomPackageGoods) they come from.
    /// </summary>
    public class WarsDrawCfg
    {
        public int ID;
        public int DrawType;
        public int CostNum;
        public int DrawCount;
        public int PoolID;
    }
}
