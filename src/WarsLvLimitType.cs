namespace NFLCfg
{
    /// <summary>
    /// A function gated by level: its value is the function's ID in the WarsLvLimit table.
    /// </summary>
    public enum WarsLvLimitType
    {
        DockArmor = 1,
        BattleMission = 2,
        Officers = 3,
    }
}
