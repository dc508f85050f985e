namespace PHSDB
{
    /// <summary>
    /// The officer data's names.
    /// </summary>
    public static class OfficerData
    {
        /// <summary>An officer's job; a trainee serves only as promotion material.</summary>
        public enum PositionType
        {
            NONE = 0,
            Captain = 1,
            Navigator = 2,
            Gunner = 3,
            Engineer = 4,
            Pilot = 5,
            Trainee = 6,
        }
    }
}
