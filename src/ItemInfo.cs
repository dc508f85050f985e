namespace NFLCfg
{
    /// <summary>
    /// What an item shows: its name, icon and description.
    /// </summary>
    public class ItemInfo
    {
        public string ItemName;
        public string IconID;
        public string Description;
    }
}
