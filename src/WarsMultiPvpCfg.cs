using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// A PvP battle's scene (ID = the WarsBattle id of a PVP battle) and the win conditions it is
    /// played by.
    /// </summary>
    public class WarsMultiPvpCfg
    {
        public int ID;
        public List<int> WinCondition;
    }
}
