/// <summary>
/// Constants shared with the game server.
/// </summary>
public static class NFConst
{
    /// <summary>Event codes the game server pushes to the lobby.</summary>
    public enum eServerToNormalScene
    {
        eSTCEC_NotifyShowGetGoods = 3001,
    }
}
