namespace NFLCfg
{
    /// <summary>
    /// A way a battle is won. Type 1: a team wins when the other has no ship afloat. Type 2: the
    /// battle ends after Value seconds, won by the team that dealt more damage. TextID names the
    /// UI string that tells it, {0} the minutes.
    /// </summary>
    public class WarsWinConditionCfg
    {
        public int ID;
        public int Type;
        public int Value;
        public int TextID;
    }
}
