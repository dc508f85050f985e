using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// A mission (ID = the WarsBattle id of a Mission battle) and the win conditions it is played by.
    /// </summary>
    public class WarsMissionCfg
    {
        public int ID;
        public List<int> WinConIDList;
    }
}
