// Stand-in for the third-party sign-in SDK (not rebuilt): signs in one local user at once and hands
// its details to the game as the SDK would.
using System;

public class SDKHandler
{
    public static readonly SDKHandler ins = new SDKHandler();

    /// <summary>The user the stand-in signs in.</summary>
    public string UserId = "sdk-user-1";
    public string UserName = "sdkplayer";

    public void Login()
    {
        Fill();
        if (EventClass.OnSdkLogin != null)
        {
            EventClass.OnSdkLogin();
        }
    }

    public void SwitchAccount()
    {
        Fill();
        if (EventClass.OnSdkSwitchCount != null)
        {
            EventClass.OnSdkSwitchCount();
        }
    }

    private void Fill()
    {
        string time = ((int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        Wars_Values.playerSDKInfo = new SDKPlayerInfo
        {
            ret = "0",
            userId = UserId,
            time = time,
            key = GamePlayUtility.MD5Encrypt(UserId + time),
            username = UserName,
            password = string.Empty,
        };
    }
}
