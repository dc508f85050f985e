/// <summary>
/// Event codes of the frames the client sends to the game server. Client and server codes share one
/// number space, so a logged code names one message; a number in a name is the code itself.
/// </summary>
public enum CToSEventCode
{
    /// <summary>Log in to the game server with the web login's key (Req_Login).</summary>
    MsgReq_Login = 1001,
    RefreshRemainTime = 1101,
    CToS_LeaveBattle = 1102,
    CToS_EnterBattle = 1104,
    CL_UseSkill = 1103,
    Cmd_ModifyArmor = 1201,
    Draw_Req = 1301,
    TransRank = 1401,
    BreakOfficerLv = 1402,
    PlayerUpdateProgress_2004 = 2004,
    _2309 = 2309,
    _2313 = 2313,
    /// <summary>The player's ship's speed and rudder orders (Req_ShipControl).</summary>
    CToS_ShipControl = 1122,
    /// <summary>A carrier's squad gets ready on deck (Req_PlanePrepare).</summary>
    CToS_PlanePrepare = 1161,
    /// <summary>A squad's takeoff, landing and landing finished (Req_PlaneSquadAction).</summary>
    CToS_PlaneTakeoff = 1162,
    CToS_PlaneLanding = 1163,
    CToS_PlaneLandingFinished = 1164,
    /// <summary>A squad attacks a squad or drops on the sea (Req_PlaneAttack).</summary>
    CToS_PlaneAttackAir = 1165,
    CToS_PlaneAttackGround = 1166,
    /// <summary>An achievement (task) done (Req_AchieveCompleted).</summary>
    CToS_AchieveCompleted = 2005,
    /// <summary>A chat line (Req_Chat).</summary>
    CToS_Chat = 1131,
    /// <summary>The gun sets switch ammo (Req_ChangeAmmoSet).</summary>
    CToS_ChangeAmmoSet = 1132,
}
