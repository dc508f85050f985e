using UnityEngine.SceneManagement;

/// <summary>
/// Changes scenes and tells the game once the new scene has loaded.
/// </summary>
public static class ChangeScenePanel
{
    public static string GetNowSceneName()
    {
        return SceneManager.GetActiveScene().name ?? string.Empty;
    }

    /// <summary>
    /// Loads the scene; EventClass.OnChangeScene is raised when it has loaded.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(sceneName);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        if (EventClass.OnChangeScene != null)
        {
            EventClass.OnChangeScene();
        }
    }
}
