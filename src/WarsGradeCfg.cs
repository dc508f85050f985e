namespace NFLCfg
{
    /// <summary>
    /// The experience an officer needs to pass a level (ID = level).
    /// </summary>
    public class WarsGradeCfg
    {
        public int ID;
        public int OfficerExp;
    }
}
