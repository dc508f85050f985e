using System.Collections.Generic;

/// <summary>
/// The battles' data as the server sends it: each battle's start info by battle ID, whose ships'
/// battle data is kept up to date from the server's StoC_PlayerBattleInfo.
/// </summary>
public static class ReceiveDataHandler
{
    public static Dictionary<int, MsgClass.Ans_BattleStart> battleStartInfoDic = new Dictionary<int, MsgClass.Ans_BattleStart>();
    public static int currentBattleID;

    /// <summary>The battle the player is now in.</summary>
    public static void SetBattleStart(MsgClass.Ans_BattleStart info)
    {
        currentBattleID = info.battleID;
        battleStartInfoDic[info.battleID] = info;
    }

    /// <summary>A ship's new battle data replaces that of the ship in the same seat.</summary>
    public static void ReceivePlayerBattleInfo(SessionData sd)
    {
        MsgClass.Ans_PlayerBattleInfo msg = sd.getData<MsgClass.Ans_PlayerBattleInfo>();
        MsgClass.Ans_BattleStart battle;
        if (!battleStartInfoDic.TryGetValue(currentBattleID, out battle))
        {
            return;
        }
        MsgClass.Ans_PlayerBattleInfo ship = battle.psInfoList.Find(t => t.seatID == msg.seatID);
        if (ship != null)
        {
            ship.battleData = msg.battleData;
        }
    }

    /// <summary>The player's seat in the battle the server formed; -1 when not in it.</summary>
    public static int GetPlayerSeatId()
    {
        MsgClass.Ans_PlayerBattleInfo me = Wars_Values.CombatData.psInfoList.Find(p => p.playerID == Wars_Values.p_data.id);
        return me == null ? -1 : me.seatID;
    }
}
