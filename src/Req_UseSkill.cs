namespace MsgClass
{
    /// <summary>
    /// Request: the ship in the seat uses one of its skills.
    /// </summary>
    public class Req_UseSkill
    {
        public int seatID;
        public int skillID;
    }
}
