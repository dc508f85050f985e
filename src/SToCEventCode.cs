/// <summary>
/// Event codes of the frames the game server sends to the client (same number space as CToSEventCode).
/// </summary>
public enum SToCEventCode
{
    /// <summary>A request failed: the body is an error message naming the event code it answers.
    /// (Error listeners are wired by a later part.)</summary>
    ErrorMes = 1000,
    /// <summary>Answer to MsgReq_Login (Ans_Login).</summary>
    MsgAns_Login = 1002,
    /// <summary>The player's last battle runs on another server (Ans_RecommendServer).</summary>
    MsgAns_RecommendServer = 1007,
    Cmd_ModifyArmorSuccess = 1202,
    Cmd_PlayerWarsInfoChg = 1203,
    StoC_EnterBattle = 1104,
    StoC_LeaveBattle = 1105,
    TransRank = 1411,
    /// <summary>The level-break answer (Ans_BreakOfficerLv) under both its names.</summary>
    BreakOfficerLv = 2315,
    _2315 = 2315,
    /// <summary>The player's officers, items, tickets or silver changed (Ans_OfficerInfoChg).</summary>
    OfficerInfoChg = 1413,
    /// <summary>Answers to CToSEventCode._2309 and _2313 (Ans_NormalReturn).</summary>
    ModifyOfficer = 1414,
    UpOfficer = 1415,
    /// <summary>Answer to Draw_Req (Ans_Draw).</summary>
    Draw_Ans = 1302,
    /// <summary>A ship's skill enters a phase (Ans_UseSkill): the answer to CL_UseSkill.</summary>
    StoC_UseSkill = 1113,
    /// <summary>The server formed the battle (Ans_BattleStart).</summary>
    StoC_BattleStart = 1121,
    /// <summary>A ship's orders, echoed to the battle's players (Ans_ShipControl).</summary>
    StoC_ShipControl = 1122,
    /// <summary>A squad's state as the server keeps it (Ans_PlaneSquadStatus): the answer to the squad
    /// requests but the attacks.</summary>
    StoC_PlaneSquadStatus = 1161,
    /// <summary>A squad's attack and what it hit (Ans_PlaneAttack).</summary>
    StoC_PlaneAttack = 1162,
    /// <summary>A ship's battle data changed (Ans_PlayerBattleInfo).</summary>
    StoC_PlayerBattleInfo = 1141,
    /// <summary>The battle ended (Ans_BattleOver).</summary>
    StoC_BattleOver = 1142,
    /// <summary>The achievement recorded, with the progress stored (Ans_AchieveCompleted).</summary>
    AchieveCompleted = 2005,
    /// <summary>A chat line passed on by the server (Ans_Chat).</summary>
    StoC_Chat = 1133,
    /// <summary>Answer to RefreshRemainTime (Ans_RefreshRemainTime).</summary>
    StoC_RefreshRemainTime = 1134,
    /// <summary>A ship of the battle was damaged or sunk (Ans_ShipHit).</summary>
    StoC_ShipHit = 1135,
}
