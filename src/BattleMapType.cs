/// <summary>
/// Which map the battle's map button opens: the ships' minimap or the aircraft panel's plane map.
/// </summary>
public enum BattleMapType
{
    Ship,
    Plane,
}
