namespace NFLCfg
{
    /// <summary>
    /// A nation.
    /// </summary>
    public class NationCfg
    {
        public int ID;
        public string Name;
    }
}
