using System;
using System.Diagnostics;
using System.Threading;
using Example;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The server stand-in in-process and the start scene as the example builds it, with helpers to
    /// play it: click, type, read the message box, wait for the network.
    /// </summary>
    public abstract class LoginSceneTest : SceneTest
    {
        protected const string Secret = "YOUR_SECRET_KEY";
        protected readonly GameServer m_Server;
        /// <summary>The stored player that QuickLogin logs in.</summary>
        protected PlayerState m_Player;

        protected LoginSceneTest()
        {
            m_Server = GameServer.Start(0, 0);
            m_Server.Log = null;
            // No battle forms while a test waits in the matchmaking queue, unless the test asks.
            m_Server.Handlers.BattleFormSeconds = 600;
            GameSetting.ins.LoginWebUrl = m_Server.WebUrl;
            GameSetting.ins.IsUseOwnLogin = true;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Scenes.Hook();
        }

        public override void Dispose()
        {
            NetManager.ShutDownSocket();
            base.Dispose();
            m_Server.Stop();
        }

        /// <summary>Starts the game at the start screen (the splash's kept objects included).</summary>
        protected void StartAtLogin()
        {
            SceneManager.LoadScene("Splash");
            Engine.RunFrame(Frame);
            SceneManager.LoadScene("Logo");
            Engine.RunFrames(2, Frame);
        }

        protected LoginPanel Login
        {
            get { return GameObject.Find("UIRoot/LoginPanel").GetComponent<LoginPanel>(); }
        }

        protected static GameObject Obj(string path)
        {
            return GameObject.Find(path);
        }

        /// <summary>Whether an active object is at the path.</summary>
        protected static bool Shown(string path)
        {
            return Obj(path) != null;
        }

        /// <summary>What the Text at the path shows.</summary>
        protected static string Text(string path)
        {
            return Obj(path).GetComponent<Text>().text;
        }

        protected static void Click(string path)
        {
            GameObject go = GameObject.Find(path);
            Assert.True(go != null, "not on screen: " + path);
            Assert.True(Engine.Click(go), "not clickable: " + path);
            Engine.RunFrame(Frame);
        }

        /// <summary>The mouse pressed on the object at the path and released, as the example's click command does.</summary>
        protected static void Tap(string path)
        {
            Example.Program.Press(Obj(path), 0f);
        }

        protected static void Type(string path, string text)
        {
            Engine.Type(GameObject.Find(path).GetComponent<InputField>(), text);
        }

        /// <summary>The message box's text, or null when none is on show.</summary>
        protected static string Box
        {
            get { return MessageBox.ins.m_RootObj.activeSelf ? MessageBox.ins.m_ContentText.text : null; }
        }

        protected static string Str(int id)
        {
            return Wars_Values.stringsDic[id];
        }

        /// <summary>Runs frames, giving the network real time, until the condition holds.</summary>
        protected static void Until(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out waiting for " + what);
                Engine.RunFrame(Frame);
                Thread.Sleep(2);
            }
        }

        protected static string Hash(string password)
        {
            return GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(password) + Secret);
        }

        /// <summary>An account whose player has played the battle tutorial (and so logs in to the lobby).</summary>
        protected Account MakeAccount(string name, string password)
        {
            Account account = m_Server.Store.CreateAccount(name, Hash(password), DateTime.Now);
            PlayerState player = m_Server.Store.GetOrCreatePlayer(account, DateTime.Now);
            player.Progress = GameRequestHandlers.TutorialDoneProgress;
            player.Level = PlayerState.StartLevel;
            return account;
        }

        /// <summary>Logs a saved account in with quick start; setUp may change the stored player first.</summary>
        protected void QuickLogin(Action<PlayerState> setUp = null)
        {
            Account account = MakeAccount("captain1", "secret1");
            m_Player = m_Server.Store.GetOrCreatePlayer(account, DateTime.Now);
            if (setUp != null)
            {
                setUp(m_Player);
            }
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", "secret1");
            StartAtLogin();
            Login.CallForQuickLogin();
        }

        /// <summary>QuickLogin, then waits for the lobby.</summary>
        protected void EnterLobby(Action<PlayerState> setUp = null)
        {
            QuickLogin(setUp);
            Until(() => Obj("UIManager/MainMenuPanel") != null, "the lobby");
        }

        /// <summary>Opens the login part from the start screen, logs in and waits for the server list.</summary>
        protected void LoginToServerList(string name, string password)
        {
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            Type("UIRoot/LoginPanel/LoginPart/Account", name);
            Type("UIRoot/LoginPanel/LoginPart/Password", password);
            Click("UIRoot/LoginPanel/LoginPart/EnterGame");
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null && Box == null, "the server list");
        }
    }
}
