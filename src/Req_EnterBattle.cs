namespace MsgClass
{
    /// <summary>
    /// Request: start matchmaking for a battle.
    /// </summary>
    public class Req_EnterBattle
    {
        public int battleID;
    }
}
