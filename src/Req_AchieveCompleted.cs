namespace MsgClass
{
    /// <summary>
    /// Request: the player has done the task (a TaskType).
    /// </summary>
    public class Req_AchieveCompleted
    {
        public int taskType;
    }
}
