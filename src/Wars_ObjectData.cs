using NFLCfg;

/// <summary>
/// A ship class's data as the game uses it.
/// </summary>
public class Wars_ObjectData
{
    public string objectName;
    public WarsShipCfg[] shipData;
    public CommonType commonType;
    /// <summary>The ship type, from 1.</summary>
    public int type;

    public enum CommonType
    {
        Normal,
        Premium,
    }

    /// <summary>The officer jobs, by the officer data's names.</summary>
    public static class OfficerJob
    {
        public const PHSDB.OfficerData.PositionType NONE = PHSDB.OfficerData.PositionType.NONE;
    }
}
