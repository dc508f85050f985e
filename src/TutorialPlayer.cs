/// <summary>
/// The tutorial being played; null outside a tutorial.
/// </summary>
public class TutorialPlayer
{
    public static TutorialPlayer Tutorial;
}
