/// <summary>
/// Tells the server of the player's events: a task (achievement) done.
/// </summary>
public class ServerEventMgr
{
    public void RequestAchieveCompleted(TaskType type)
    {
        NetManager.Send(new MsgClass.Req_AchieveCompleted { taskType = (int)type }, CToSEventCode.CToS_AchieveCompleted, null);
    }
}
