namespace MsgClass
{
    /// <summary>
    /// Matchmaking started: the predicted wait in seconds and the players waiting.
    /// </summary>
    public class Ans_EnterBattle
    {
        public int predictWaitTime;
        public int waitPlayersCount;
    }
}
