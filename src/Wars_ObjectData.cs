using NFLCfg;

/// <summary>
/// A ship class's data as the game uses it.
/// </summary>
public class Wars_ObjectData
{
    public string objectName;
    public WarsShipCfg[] shipData;
}
