namespace NFLCfg
{
    /// <summary>
    /// One UI string.
    /// </summary>
    public class WarsStringCfg
    {
        public int ID;
        public string Text;
    }
}
