namespace MsgClass
{
    /// <summary>
    /// The server's word on a ship's skill: the phase (SkillPhase) it enters now. A use that is
    /// granted goes Guid, Play, CD (stopped, cooling down) and CanPlay (ready again).
    /// </summary>
    public class Ans_UseSkill
    {
        public int seatID;
        public int skillID;
        public int phase;
    }
}
