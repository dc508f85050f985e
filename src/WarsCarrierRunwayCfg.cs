namespace NFLCfg
{
    /// <summary>
    /// A carrier runway: the hangars whose planes take off from it, in the order they are filled, and
    /// the hangars a landing on it takes up.
    /// </summary>
    public class WarsCarrierRunwayCfg
    {
        public int ID;
        public int[] CorrespondingHangerID;
        public int[] LandingUseHangerID;
    }
}
