// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): input the host sets, logging,
// screen, application, PlayerPrefs (memory plus a file on Save), Resources (text assets from the
// output's Resources/, blank placeholders for art), WWW/WWWForm (real HTTP) and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's static services for a host that runs the frames itself. The host presses
    /// keys and sets touches through Input and calls EndFrame so that down and up flags last one
    /// frame. It queues scene changes that ProcessPending applies after clearing scene objects, and
    /// it reads back flags such as QuitRequested and OpenedURL, which here only record the request.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        LeftBracket = 91, Backslash = 92, RightBracket = 93,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static bool anyKey
        {
            get { return Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return Down.Count > 0; }
        }

        /// <summary>Host: the key goes down this frame and stays held until ReleaseKey.</summary>
        public static void PressKey(KeyCode key)
        {
            if (Held.Add(key))
            {
                Down.Add(key);
            }
        }

        /// <summary>Host: the key comes up this frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (Held.Remove(key))
            {
                Up.Add(key);
            }
        }

        /// <summary>Host: what the touch screen reports from now on.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
        }

        internal static void Clear()
        {
            Held.Clear();
            EndFrame();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        /// <summary>
        /// Always 0 here for any axis name, unlike Unity, which reads the axis set up in the
        /// project's input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged since the last Reset, newest last.</summary>
        public static readonly List<KeyValuePair<LogType, string>> Messages = new List<KeyValuePair<LogType, string>>();

        /// <summary>Whether messages are also written to the console.</summary>
        public static bool Echo { get; set; }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Messages)
            {
                Messages.Add(new KeyValuePair<LogType, string>(type, text));
            }
            if (Echo)
            {
                Console.Error.WriteLine("[" + type + "] " + text);
            }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception e)
        {
            Write(LogType.Exception, e);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed defaults that the host may set; in Unity they are read-only
        /// and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName.GetHashCode().ToString("x8"); }
        }
    }

    public static class Application
    {
        /// <summary>Host-settable; English by default.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Host-settable; a PC build by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only raises QuitRequested here; Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        public static string OpenedURL { get; private set; }

        /// <summary>
        /// Only records the address in OpenedURL; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedURL = url;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Host: forget the values in memory so that the next read loads the saved file.</summary>
        public static void Reload()
        {
            s_Values = null;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i" + value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s" + value;
        }

        private static string Raw(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Raw(key, 'i');
            return v == null ? defaultValue : int.Parse(v);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Raw(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Raw(key, 's') ?? defaultValue;
        }

        /// <summary>
        /// Only this call writes the file, so values never saved are lost when the process ends;
        /// Unity also saves PlayerPrefs on quit.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host: make an asset (a prefab built in code, say) loadable under a path.</summary>
        public static void Add(string path, Object asset)
        {
            Registered[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (Registered.TryGetValue(path, out asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml", "" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            // Objects and components that are not registered give null. Every other type gets a
            // placeholder below, where Unity would give null for a path with no asset.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            // Art and sound are not shipped: a blank placeholder of the asked type stands in.
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            Registered[path] = placeholder;
            return placeholder;
        }

        /// <summary>
        /// Returns at most the one asset that Load finds at the path itself, unlike Unity, which
        /// loads every asset in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one == null ? new T[0] : new[] { one };
        }

        /// <summary>
        /// Does nothing here; Unity unloads unreferenced assets and returns an operation to wait
        /// on.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(new FormUrlEncodedContent(Fields).ReadAsStringAsync().Result); }
        }
    }

    // A real HTTP request: GET without a form, POST of the form's fields otherwise.
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task m_Task;
        private string m_Text;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Task = Run(url, form);
        }

        public string url { get; private set; }

        private async Task Run(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await Client.GetAsync(address).ConfigureAwait(false)
                    : await Client.PostAsync(address, new FormUrlEncodedContent(form.Fields)).ConfigureAwait(false);
                m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                m_Text = Encoding.UTF8.GetString(m_Bytes);
                if (!response.IsSuccessStatusCode)
                {
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                m_Text = "";
                m_Bytes = new byte[0];
            }
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        /// <summary>
        /// Only 0 or 1 here; Unity reports the fraction downloaded so far.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public string text
        {
            get { return isDone ? m_Text : ""; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_Bytes : new byte[0]; }
        }

        /// <summary>Host: block until the answer is in.</summary>
        public void Wait()
        {
            m_Task.Wait();
        }

        /// <summary>
        /// Empty here; Unity's Dispose aborts a request still in flight.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        private static Scene s_Active;
        private static string s_Pending;

        /// <summary>Raised after the old scene's objects are gone: the host builds the new scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        /// <summary>Like Unity, the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            s_Pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new SceneLoad(sceneName);
        }

        private class SceneLoad : AsyncOperation, System.Collections.IEnumerator
        {
            private readonly string m_Name;

            public SceneLoad(string n)
            {
                m_Name = n;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return null; }
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                isDone = s_Pending == null && s_Active.name == m_Name;
                return !isDone;
            }

            void System.Collections.IEnumerator.Reset()
            {
            }
        }

        internal static void ProcessPending()
        {
            if (s_Pending == null)
            {
                return;
            }
            string next = s_Pending;
            s_Pending = null;
            Engine.DestroySceneObjects();
            // buildIndex only counts loads up from the previous scene, so the first load gets 1.
            // Unity takes it from the scene's place in the build settings.
            s_Active = new Scene { name = next, buildIndex = s_Active.buildIndex + 1 };
            Time.timeSinceLevelLoad = 0f;
            if (sceneLoaded != null)
            {
                sceneLoaded(s_Active, LoadSceneMode.Single);
            }
        }

        internal static void ResetScenes()
        {
            s_Active = default(Scene);
            s_Pending = null;
            sceneLoaded = null;
        }
    }
}
