namespace NFLCfg
{
    /// <summary>
    /// A kind of money or experience (ID = MoneyCfgID) and the icon its reward shows.
    /// </summary>
    public class MoneyCfg
    {
        public int ID;
        public string RewardIconName;
    }
}
