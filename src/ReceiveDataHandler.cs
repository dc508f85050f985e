/// <summary>
/// What the server told of the battle.
/// </summary>
public static class ReceiveDataHandler
{
    /// <summary>The player's seat in the battle the server formed; -1 when not in it.</summary>
    public static int GetPlayerSeatId()
    {
        MsgClass.BattlePlayerInfo me = Wars_Values.CombatData.psInfoList.Find(p => p.playerID == Wars_Values.p_data.id);
        return me == null ? -1 : me.seatID;
    }
}
