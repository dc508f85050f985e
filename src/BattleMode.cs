/// <summary>
/// Kinds of battle.
/// </summary>
public enum BattleMode
{
    Mission = 1,
    PVP = 2,
}
