/// <summary>
/// What the sign-in SDK hands over for its user.
/// </summary>
public class SDKPlayerInfo
{
    public string ret;
    public string userId;
    public string time;
    public string key;
    public string username;
    public string password;
}
