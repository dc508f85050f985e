namespace NFLCfg
{
    /// <summary>
    /// A region of game servers.
    /// </summary>
    public class ServerRegionCfg
    {
    }
}
