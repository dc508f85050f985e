namespace NFLCfg
{
    /// <summary>
    /// The config tables; each is loaded from Resources/Config/&lt;name&gt;.txt.
    /// </summary>
    public enum CfgType
    {
        WarsRandomTable,
        WarsGunSound,
        WarsString,
        WarsBattle,
        GlobalSetting,
        WarsShip,
        WarsLvLimit,
        WarsSkill,
    }
}
