/// <summary>
/// What a message box is for, so that a finished request closes its own box.
/// </summary>
public enum MessageBoxType
{
    Normal,
    ConnectWeb,
    GetServers,
    Login,
    RequestDetailWaiting,
    ModifyArmor,
    LeaveBattle,
    TransRankWaiting,
    BreakOfficerLv,
    DrawCardWaiting,
    ModifyOfficerWaiting,
    UpOfficer,
}
