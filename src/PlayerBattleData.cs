namespace MsgClass
{
    /// <summary>
    /// A player's battle so far: damage dealt, ships sunk, times sunk, and the grade (0-10) the
    /// server gives for them.
    /// </summary>
    public class PlayerBattleData
    {
        public int damageToken;
        public int shipSunk;
        public int beSunked;
        public float battleGrade;
    }
}
