using System.Collections.Generic;

namespace NFLCfg
{
    /// <summary>
    /// An officer property: its name and the bounds of the quality grades C, B, A (above them S).
    /// </summary>
    public class WarsPropertyCfg
    {
        public int ID;
        public string PropertyName;
        public List<float> Extent;
    }
}
