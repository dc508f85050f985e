// Stand-in for the game's servers (web login service and game server): the tutorial's progress.
using MsgClass;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>PlayerUpdateProgress_2004: stores the player's tutorial progress, which login
        /// returns. The client expects no answer.</summary>
        private void OnUpdatePlayerProgress(ClientSession session, Req_UpdatePlayerProgress req)
        {
            lock (session.Hub.Store.Sync)
            {
                session.Player.Progress = req.targetProgress;
            }
            session.Hub.WriteLog("server " + session.Server.ServerID + ": player " + session.Player.PlayerID + " progress " + req.targetProgress);
        }
    }
}
