namespace NFLCfg
{
    /// <summary>
    /// An item (ID = goods ID of GoodsType.ITEM).
    /// </summary>
    public class WarsItemCfg
    {
        public int ID;
        public string ItemName;
        public string IconID;
        public string Description;

        public ItemInfo ItemData
        {
            get { return new ItemInfo { ItemName = ItemName, IconID = IconID, Description = Description }; }
        }
    }
}
