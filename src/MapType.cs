/// <summary>
/// The battle's maps under the name the revive panel uses: the same values as BattleMapType.
/// </summary>
public static class MapType
{
    public const BattleMapType ShipMap = BattleMapType.Ship;
}
