namespace MsgClass
{
    /// <summary>
    /// Answer: the task recorded done, and the tutorial progress the server now stores.
    /// </summary>
    public class Ans_AchieveCompleted
    {
        public int taskType;
        public int progress;
    }
}
