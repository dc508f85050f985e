/// <summary>
/// The battle tutorial's manager in the lobby: a GuidePlayManager of its own steps, which
/// LvLimitPanel starts when no menu tutorial is left to resume.
/// </summary>
public class WarGuidePlayManager : GuidePlayManager
{
}
