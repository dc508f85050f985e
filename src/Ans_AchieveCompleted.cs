namespace MsgClass
{
    /// <summary>
    /// Answer: the task recorded done, and the tutorial progress and level the server now stores.
    /// </summary>
    public class Ans_AchieveCompleted
    {
        public int taskType;
        public int progress;
        public int level;
    }
}
