namespace NFLCfg
{
    /// <summary>
    /// One entry of the shared deterministic random table.
    /// </summary>
    public class WarsRandomTableCfg
    {
        public int ID;
        public float RandomValue;
    }
}
