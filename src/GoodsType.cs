namespace NFLCfg
{
    /// <summary>
    /// Kinds of goods a player gains.
    /// </summary>
    public enum GoodsType
    {
        None = 0,
        GOLD_MONEY = 1,
        NORMAL_MONEY = 2,
        ITEM = 3,
        OFFICER = 4,
        VIP = 5,
        FUEL = 6,
        MEDAL = 7,
        SPEAKER = 8,
        Recruit = 9,
    }
}
