/// <summary>
/// The scene hub under its other name: the statics are SYRITRASceneManager's own.
/// </summary>
public class NFLSceneManager : SYRITRASceneManager
{
}
