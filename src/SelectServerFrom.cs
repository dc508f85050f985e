/// <summary>
/// How the player reached the server list.
/// </summary>
public enum SelectServerFrom
{
    Normal,
    FastRegister,
}
