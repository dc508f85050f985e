namespace NFLCfg
{
    /// <summary>
    /// One global game setting.
    /// </summary>
    public class GlobalSettingCfg
    {
        public int ID;
        public string Value;
    }
}
