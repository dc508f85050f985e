namespace NFLCfg
{
    /// <summary>
    /// The functions gated by level: the IDs of the WarsLvLimit table.
    /// </summary>
    public enum WarsLvLimitType
    {
        Armor = 1,
        Battle = 2,
        Officer = 3,
    }
}
