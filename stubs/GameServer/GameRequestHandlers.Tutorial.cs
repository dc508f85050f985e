// Stand-in for the game's servers (web login service and game server): the tasks a player has done.
using MsgClass;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>The progress that marks the battle tutorial done; the menu tutorial's paragraphs
        /// count on from it.</summary>
        public const int TutorialDoneProgress = 2;

        /// <summary>CToS_AchieveCompleted: records the task done; the battle tutorial done raises the
        /// stored progress to TutorialDoneProgress and the level to StartLevel (never lowers them).
        /// Answers with the progress and the level.</summary>
        private void OnAchieveCompleted(ClientSession session, Req_AchieveCompleted req)
        {
            int progress;
            int level;
            lock (session.Hub.Store.Sync)
            {
                session.Player.Achievements.Add(req.taskType);
                if (req.taskType == (int)TaskType.Tutorial)
                {
                    session.Player.Progress = System.Math.Max(session.Player.Progress, TutorialDoneProgress);
                    session.Player.Level = System.Math.Max(session.Player.Level, PlayerState.StartLevel);
                }
                progress = session.Player.Progress;
                level = session.Player.Level;
            }
            session.Hub.WriteLog("server " + session.Server.ServerID + ": player " + session.Player.PlayerID + " did task " + req.taskType + ", progress " + progress);
            session.Send(SToCEventCode.AchieveCompleted, new Ans_AchieveCompleted { taskType = req.taskType, progress = progress, level = level });
        }
    }
}
