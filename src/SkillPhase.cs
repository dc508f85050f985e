/// <summary>
/// Where a skill is in its life: ready, winding up, acting, cooling down. The server's answer to
/// a use-skill request names the phase the skill enters.
/// </summary>
public enum SkillPhase
{
    CanPlay,
    Guid,
    Play,
    CD,
}
