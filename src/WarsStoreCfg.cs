namespace NFLCfg
{
    /// <summary>
    /// A store item and the app store product that buys it.
    /// </summary>
    public class WarsStoreCfg
    {
        public int ID;
        public string Name;
        public string ProductID;
    }
}
