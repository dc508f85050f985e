namespace NFLCfg
{
    /// <summary>
    /// A game function and the player level that unlocks it.
    /// </summary>
    public class WarsLvLimitCfg
    {
        public int ID;
        public int LevelLimit;
        public string ItemName;
    }
}
