using UnityEngine.SceneManagement;

/// <summary>
/// Changes scenes and tells the game once the new scene has loaded.
/// </summary>
public static class ChangeScenePanel
{
    private static bool _waiting;

    public static string GetNowSceneName()
    {
        return SceneManager.GetActiveScene().name ?? string.Empty;
    }

    /// <summary>
    /// Loads the scene; EventClass.OnChangeScene is raised when it has loaded.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {
        if (!_waiting)
        {
            _waiting = true;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        SceneManager.LoadScene(sceneName);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        _waiting = false;
        if (EventClass.OnChangeScene != null)
        {
            EventClass.OnChangeScene();
        }
    }
}
