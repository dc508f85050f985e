namespace NFLCfg
{
    /// <summary>
    /// A carrier hangar: the widest wingspan it takes, whether it takes float planes only, how many
    /// planes wait in it and the seconds each plane keeps its runway busy taking off.
    /// </summary>
    public class WarsCarrierHangerCfg
    {
        public int ID;
        public float MaxWidth;
        public bool FloatPlaneOnly;
        public int MaxPlaneStoppingPos;
        public float TakeoffTime;
    }
}
