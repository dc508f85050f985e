namespace NFLCfg
{
    /// <summary>
    /// The kinds of money and experience a battle rewards (ids of the Money table).
    /// </summary>
    public enum MoneyCfgID
    {
        None = 0,
        NormalMoney = 2,
        Medal = 7,
        PartGoldExp = 10,
        PartNormalExp = 11,
    }
}
