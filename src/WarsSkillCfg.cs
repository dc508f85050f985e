namespace NFLCfg
{
    /// <summary>
    /// A skill: its handler type, icon and name, and its lengths in seconds (wind-up, acting,
    /// cooldown after the wind-up); Value is the skill's range in km.
    /// </summary>
    public class WarsSkillCfg
    {
        public int ID;
        public int Type;
        public string SkillName;
        public string SkillDesc;
        public string Icon;
        public int SetupTime;
        public int KeepTime;
        public int SkillCD;
        public float Value;
    }
}
