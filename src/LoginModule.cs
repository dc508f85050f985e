/// <summary>
/// Which part of the login screen is on show.
/// </summary>
public enum LoginModule
{
    Login,
    SelectServer,
}
