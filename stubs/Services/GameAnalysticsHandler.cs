// Stand-in for the analytics SDK (not rebuilt): records the events the game reports.
using System.Collections.Generic;

public class GameAnalysticsHandler
{
    public static readonly GameAnalysticsHandler _ins = new GameAnalysticsHandler();

    /// <summary>Every event reported, oldest first.</summary>
    public readonly List<string> Events = new List<string>();

    public enum EventEnum
    {
        EnterStartGamePanel,
        EnterLoginPanel,
    }

    public enum GameProgressEnum
    {
        NFLLoginWebServer,
        NFLRegAccountSuccess,
        NFLLoginGameServer,
        NewPlayerFinishTutorial,
    }

    public enum BattleModeEnum
    {
        Mission,
        PVP,
    }

    /// <summary>The tutorial progress reached (a progress number).</summary>
    public enum NewbieGuideEnum
    {
    }

    public void SetPlayerMissionEnd(NewbieGuideEnum progress)
    {
        Events.Add("MissionEnd:" + (int)progress);
    }

    public void SetEventBattleModeSelect(BattleModeEnum mode)
    {
        Events.Add("BattleMode:" + mode);
    }

    public void SetEvent(EventEnum e)
    {
        Events.Add(e.ToString());
    }

    public void SetEventGameProgress(GameProgressEnum e)
    {
        Events.Add(e.ToString());
    }

    public void SetGameServer(string serverId)
    {
        Events.Add("GameServer:" + serverId);
    }
}
