namespace NFLCfg
{
    /// <summary>
    /// A battle the player can start.
    /// </summary>
    public class WarsBattleCfg
    {
        public int ID;
        public BattleMode GameType;
        public string Name;
    }
}
