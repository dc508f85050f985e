using System.Collections;
using UnityEngine;

/// <summary>
/// The game's main object, kept across scenes: version checks, and the move to the menu once the game
/// server has accepted the login.
/// </summary>
public class NFLMain : MonoBehaviour
{
    public static NFLMain ins;

    public bool IsUpdateResVersionFromLogin;

    private void Awake()
    {
        ins = this;
        DontDestroyOnLoad(gameObject);
        EventClass.AddListener(SToCEventCode.MsgAns_Login, _receiveLogin);
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.MsgAns_Login, _receiveLogin);
    }

    private void _receiveLogin(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.Login);
        ChangeScenePanel.ChangeScene("Menu");
    }

    /// <summary>
    /// The web service reports a newer game version: the player is told to update.
    /// </summary>
    public IEnumerator CheckGameVersion(bool isFromLoginError, bool isForce, bool isSilent, int errorCode)
    {
        yield return null;
        MessageBox.Show(new MessageBoxInfo { contentStrId = 12 });
    }

    /// <summary>
    /// The web service reports that the game's resources are out of date.
    /// </summary>
    public void LoginWebErrorResVersionError()
    {
        MessageBox.Show(new MessageBoxInfo { contentStrId = 13 });
    }
}
