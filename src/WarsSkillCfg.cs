namespace NFLCfg
{
    /// <summary>
    /// A skill, with its name, icon and description.
    /// </summary>
    public class WarsSkillCfg
    {
        public int ID;
        public string SkillName;
        public string Icon;
        public string SkillDesc;
    }
}
