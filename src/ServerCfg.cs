namespace NFLCfg
{
    /// <summary>
    /// A game server of a region.
    /// </summary>
    public class ServerCfg
    {
    }
}
