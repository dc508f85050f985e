/*
 * Drives the login panel of the login scene through clicks, typing and key presses, and checks
 * both what the player sees and what gets stored. On the screen that means message boxes, texts,
 * colours and focus; in storage it means PlayerPrefs, NFLDataMgr, the client's player data and
 * m_Server's accounts. Each test begins with StartAtLogin, sometimes after seeding accounts or
 * saved settings, and awaits asynchronous results with Until. WebAnswersOnce points the game's
 * login URL at a local HttpListener that gives one chosen answer, so failures, bad bodies and slow
 * replies can be staged. QuickRegister and Unreadable bundle steps that several tests share.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LoginPanelTests : LoginSceneTest
    {
        /// <summary>
        /// Hierarchy path prefixes that are joined with child names for Click, Type and Obj.
        /// LoginPart and Servers end in a slash, so LoginPart.TrimEnd('/') names the login part
        /// object itself.
        /// </summary>
        private const string LoginPart = "UIRoot/LoginPanel/LoginPart/";
        private const string Servers = "UIRoot/LoginPanel/SelectServer/ScrollView/Servers/";
        private const string QuickStart = "UIRoot/StartGamePanel/Main/StartGame/QuickLoginSet/QuickStart";

        /// <summary>The web service's next request gets this answer after the delay; later ones find no service.</summary>
        private static void WebAnswersOnce(int status, string body, int delayMs)
        {
            // Binding port 0 lets the operating system pick a free loopback port. The TcpListener
            // is stopped at once so that HttpListener can take that port for its prefix.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener web = new HttpListener();
            web.Prefixes.Add(url);
            web.Start();
            // HttpListener prefixes must end in a slash, but the game's login URL is stored
            // without it.
            GameSetting.ins.LoginWebUrl = url.TrimEnd('/');
            // Only one GetContextAsync is issued, so exactly one request is served. The
            // continuation sleeps delayMs, writes body with the given status, closes the response
            // and stops the listener. After that nothing listens on the port, and the next request
            // fails on the network.
            web.GetContextAsync().ContinueWith(t =>
            {
                Thread.Sleep(delayMs);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                t.Result.Response.StatusCode = status;
                t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
                t.Result.Response.Close();
                web.Stop();
            });
        }

        /// <summary>Quick start up to the new account's box, whose Ok fetches the server list.</summary>
        private void QuickRegister()
        {
            StartAtLogin();
            Click(QuickStart);
            // Only the start of the box is compared, because the box also carries the generated
            // account name after Str(45).
            Until(() => Box != null && Box.StartsWith(Str(44)), "the new account box");
        }

        [Fact]
        public void Saved_settings_are_restored_and_the_remember_toggle_saves_its_state()
        {
            // Seeds a remembered account: IsSaveNFLCount set to 1 plus a saved name and password,
            // which must show up in the input fields once the panel starts.
            PlayerPrefs.SetInt("IsSaveNFLCount", 1);
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", "secret1");
            StartAtLogin();
            Assert.Equal("captain1", Login.m_AccountInput.text);
            Assert.Equal("secret1", Login.m_PasswordInput.text);
            Assert.Equal(Str(36), Login.ForgetPassword.GetComponent<Text>().text);

            // Opens the login part. Each click on RememberAccount flips IsSaveNFLCount between 1
            // and 0 in PlayerPrefs straight away.
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            Click(LoginPart + "RememberAccount");
            Assert.Equal(0, PlayerPrefs.GetInt("IsSaveNFLCount"));
            Click(LoginPart + "RememberAccount");
            Assert.Equal(1, PlayerPrefs.GetInt("IsSaveNFLCount"));
        }

        [Fact]
        public void Login_refuses_an_empty_account_a_short_or_wrong_password_and_then_shows_the_servers()
        {
            MakeAccount("captain1", "secret1");
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            // Three refusals come before the successful login. An empty account gives Str(5) at
            // once, and the five-character password 12345 gives Str(4) at once. The
            // seven-character wrong12 passes the length check, reaches the server and comes back
            // as Str(86), which is why only that case waits with Until.
            Click(LoginPart + "EnterGame");
            Assert.Equal(Str(5), Box);
            Click("MessageBox/Root/Ok");
            Type(LoginPart + "Account", "captain1");
            Type(LoginPart + "Password", "12345");
            Click(LoginPart + "EnterGame");
            Assert.Equal(Str(4), Box);
            Click("MessageBox/Root/Ok");
            Type(LoginPart + "Password", "wrong12");
            Click(LoginPart + "EnterGame");
            Until(() => Box == Str(86), "the wrong password box");
            Click("MessageBox/Root/Ok");

            Type(LoginPart + "Password", "secret1");
            Click(LoginPart + "EnterGame");
            // Success replaces the login part with the server selection. It records the account in
            // NFLDataMgr, in the current-account label and in NetManager.loginInfo.
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null && Box == null, "the server list");
            Assert.Null(Obj("UIRoot/LoginPanel/LoginPart"));
            Assert.Equal("captain1", Singleton<NFLDataMgr>.Instance.GetString("NFLAcount"));
            Assert.Equal("captain1", Login.m_CurrentAccountText.text);
            Assert.Equal("captain1", NetManager.loginInfo.userInfo.LoginName);
        }

        [Fact]
        public void Quick_start_registers_a_random_account_and_enters_the_game()
        {
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/QuickLoginSet/QuickStart");
            Until(() => Box != null && Box.StartsWith(Str(44)), "the new account box");
            // Quick start saved the generated name in NFLDataMgr. It must follow Str(45) in the
            // box and exist as an account on m_Server.
            string name = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
            Assert.Contains(Str(45) + name, Box);
            Assert.NotNull(m_Server.FindAccount(name));
            Click("MessageBox/Root/Ok");
            // A new player plays the battle tutorial first.
            Until(() => SceneManager.GetActiveScene().name == "Tutorial", "the battle tutorial");
        }

        [Fact]
        public void The_game_runs_on_while_the_server_list_loads_and_a_failed_load_says_so()
        {
            QuickRegister();
            // The one answer is a 503 held back for a second, so a request that blocked the game
            // would keep the click from returning for at least that long. The stopwatch allows 500
            // ms.
            WebAnswersOnce(503, "<html>Busy</html>", 1000);
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            Click("MessageBox/Root/Ok");
            Assert.True(watch.ElapsedMilliseconds < 500, "the game stood still for the list");
            // Right after the click the box already shows Str(61) while the request runs. Once the
            // 503 arrives it becomes Str(82) and the input mask is off again.
            Assert.Equal(Str(61), Box);
            Until(() => Box == Str(82), "the failed-list box");
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
        }

        [Fact]
        public void A_recommended_server_missing_from_the_list_leaves_the_choice_to_the_player()
        {
            QuickRegister();
            // The reply recommends server 9, but its status list holds only ServerID 1, named
            // Only. With no match the panel asks the player to choose with Str(9) and still lists
            // Only as Server1, since entries are named Server plus their ServerID.
            WebAnswersOnce(200, "{\"ret\":0,\"recommendSvr\":\"9\",\"status\":[{\"Host\":\"127.0.0.1\",\"ManualStatus\":\"-1\",\"Num\":\"0\","
                + "\"Port\":\"1\",\"RealStatus\":\"1\",\"ServerID\":\"1\",\"ServerName\":\"Only\",\"Time\":\"\",\"GameID\":\"31065\",\"Version\":\"\"}]}", 0);
            Click("MessageBox/Root/Ok");
            Until(() => Box == Str(9), "the choose-a-server box");
            Assert.Equal("Only", Login.m_ServersParent.Find("Server1/Temp/Name").GetComponent<Text>().text);
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
        }

        [Fact]
        public void Quick_start_stops_at_an_answer_it_cannot_read_or_a_refusal()
        {
            StartAtLogin();
            // An empty JSON object lacks what quick start needs and gives Str(54); a ret of -2
            // gives Str(51). Each WebAnswersOnce serves one request, so the second answer is armed
            // before the second attempt.
            WebAnswersOnce(200, "{}", 0);
            Click(QuickStart);
            Until(() => Box == Str(54), "the lacks-a-number box");
            Click("MessageBox/Root/Ok");
            Assert.Null(Box);

            WebAnswersOnce(200, "{\"ret\":-2}", 0);
            // Return leaves the login part for the start screen, so QuickStart can be clicked
            // again.
            Click(LoginPart + "Return");
            Click(QuickStart);
            Until(() => Box == Str(51), "the name-refused box");
            Click("MessageBox/Root/Ok");
            Assert.Null(Box);
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
        }

        [Fact]
        public void An_unreadable_answer_or_a_lost_service_closes_the_wait_and_says_so()
        {
            const string Reg = "UIRoot/LoginPanel/RegisterNew/";
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            Type(LoginPart + "Account", "captain1");
            Type(LoginPart + "Password", "secret1");
            // Each flow gets its own single HTML answer with status 200, which the game cannot
            // read as a reply; Unreadable then expects Str(58).
            WebAnswersOnce(200, "<html>Busy</html>", 0);
            Click(LoginPart + "EnterGame");
            Unreadable("the login");

            WebAnswersOnce(200, "<html>Busy</html>", 0);
            // ForgetPassword opens an input box prefilled with the account, and its Ok sends the
            // mail request.
            Click(LoginPart + "ForgetPassword");
            Click("MessageBox/Root/Ok");
            Unreadable("the mail request");
            // No service answers now: the mail request fails on the network.
            Click(LoginPart + "ForgetPassword");
            Click("MessageBox/Root/Ok");
            Until(() => Box == Str(60), "the no-service box");
            Click("MessageBox/Root/Ok");

            WebAnswersOnce(200, "<html>Busy</html>", 0);
            Click(LoginPart + "RegisterNew");
            Type(Reg + "NewAccount", "captain2");
            Type(Reg + "NewPassword", "secret2");
            Type(Reg + "NewPassword2", "secret2");
            Click(Reg + "RegImmediately");
            Unreadable("the registration");

            WebAnswersOnce(200, "<html>Busy</html>", 0);
            // CancelReg and then Return walk back from registration, through the login part, to
            // the start screen where QuickStart lives.
            Click(Reg + "CancelReg");
            Click(LoginPart + "Return");
            Click(QuickStart);
            Unreadable("the quick start");
        }

        /// <summary>Waits for the box that the web answer could not be read, closes it and finds nothing left in the way.</summary>
        private static void Unreadable(string what)
        {
            Until(() => Box == Str(58), "the unreadable answer to " + what);
            Click("MessageBox/Root/Ok");
            Assert.Null(Box);
            // The mask must be inactive as well as the box gone, so no wait is left open after the
            // error.
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
        }

        [Fact]
        public void Quick_start_with_a_saved_account_logs_it_in_and_enters_the_game()
        {
            MakeAccount("captain1", "secret1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", "secret1");
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            // The saved name and password let CallForQuickLogin log in without typing, going
            // straight to the Menu scene.
            Login.CallForQuickLogin();
            Until(() => SceneManager.GetActiveScene().name == "Menu", "the menu");
            Assert.Equal("captain1", Wars_Values.p_data.playerName);
        }

        [Fact]
        public void Registration_checks_lengths_and_the_repeated_password_then_stores_the_account()
        {
            // taken01 exists beforehand, so that registering it again draws the name-taken reply.
            MakeAccount("taken01", "secret1");
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            Click(LoginPart + "RegisterNew");
            Assert.Null(Obj(LoginPart.TrimEnd('/')));
            const string Reg = "UIRoot/LoginPanel/RegisterNew/";
            // abc has three characters, under the 5-50 account range, so the box quotes both
            // ranges: Str(47), 5-50, Str(48), 6-16, Str(49). secret1's seven characters fit 6-16.
            Type(Reg + "NewAccount", "abc");
            Type(Reg + "NewPassword", "secret1");
            Type(Reg + "NewPassword2", "secret1");
            Click(Reg + "RegImmediately");
            Assert.Equal(Str(47) + "5-50" + Str(48) + "6-16" + Str(49), Box);
            Click("MessageBox/Root/Ok");
            // The name is valid now, but the repeated password secret2 differs from secret1, which
            // gives Str(6) with no wait.
            Type(Reg + "NewAccount", "captain2");
            Type(Reg + "NewPassword2", "secret2");
            Click(Reg + "RegImmediately");
            Assert.Equal(Str(6), Box);
            Click("MessageBox/Root/Ok");
            // Matching passwords with taken01 reach the server and come back as Str(50).
            Type(Reg + "NewAccount", "taken01");
            Type(Reg + "NewPassword2", "secret1");
            Click(Reg + "RegImmediately");
            Until(() => Box == Str(50), "the name-taken box");
            Click("MessageBox/Root/Ok");

            // captain2 with both passwords set to secret1 succeeds. The toast shows Str(83) and
            // m_Server stores Hash of secret1. The login part keeps the new name with Remember on.
            Type(Reg + "NewAccount", "captain2");
            Click(Reg + "RegImmediately");
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null && Box == null, "the server list");
            Assert.Equal(Str(83), ErrorMessage.Instance.m_MsgText.text);
            Assert.Equal(Hash("secret1"), m_Server.FindAccount("captain2").PwdHash);
            Assert.Equal("captain2", Login.m_AccountInput.text);
            Assert.True(Login.m_RememberAccount.isOn);
        }

        [Fact]
        public void Forgotten_password_mails_the_bound_address_once_a_minute()
        {
            MakeAccount("captain1", "secret1");
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            Type(LoginPart + "Account", "captain1");
            Click(LoginPart + "ForgetPassword");
            Assert.True(MessageBox.ins.m_InputRoot.activeSelf);
            Assert.Equal("captain1", MessageBox.ins.m_InputField.text);
            Click("MessageBox/Root/Ok");
            // captain1 has no bound mail yet, so the answer is Str(15019).
            Until(() => Box == Str(15019), "the no-mail box");

            // After an address is bound, Ok on that box leaves the input prefilled, and a second
            // Ok sends the request again. The reply is Str(15018) with the address formatted into
            // it.
            m_Server.BindEmail("captain1", "captain1@fleet.test");
            Click("MessageBox/Root/Ok");
            Assert.Equal("captain1", MessageBox.ins.m_InputField.text);
            Click("MessageBox/Root/Ok");
            Until(() => Box == string.Format(Str(15018), "captain1@fleet.test"), "the mail-sent box");
            Click("MessageBox/Root/Ok");

            // A third request within the minute is refused with Str(5741) straight after the
            // click, with no wait.
            Click(LoginPart + "ForgetPassword");
            Click("MessageBox/Root/Ok");
            Assert.Equal(Str(5741), Box);
        }

        [Fact]
        public void Server_list_shows_states_and_colours_and_tab_cycles_the_choice()
        {
            MakeAccount("captain1", "secret1");
            StartAtLogin();
            LoginToServerList("captain1", "secret1");
            Transform list = Obj("UIRoot/LoginPanel/SelectServer/ScrollView/Servers").transform;
            // The four servers appear in ServerID order. Server4's state icon is the same sprite
            // as ServerStates/0.
            Assert.Equal(new[] { "Server1", "Server2", "Server3", "Server4" }, list.Cast<Transform>().Select(t => t.name).ToArray());
            Image state = Obj(Servers + "Server4/Temp/State").GetComponent<Image>();
            Assert.Same(Obj("UIRoot/LoginPanel/SelectServer").transform.Find("ServerStates/0").GetComponent<Image>().sprite, state.sprite);

            // At first Server1 is selected: its name is white and the current selection is green.
            // Choosing Server4 greys Server1 and shows the selection in C0BFC0.
            Assert.StartsWith("<color=#FFFFFFFF>", Text(Servers + "Server1/Temp/Name"));
            Assert.StartsWith("<color=#2EF400FF>", Login.m_CurSelectName.text);

            Click(Servers + "Server4/Temp/ClickBK");
            Assert.StartsWith("<color=#A7AFB3FF>", Text(Servers + "Server1/Temp/Name"));
            Assert.StartsWith("<color=#C0BFC0FF>", Login.m_CurSelectName.text);

            // Tab is held for one frame so the panel's per-frame input check sees it. From
            // Server4, the last entry, the choice wraps back to Server1, whose name turns white
            // again.
            Input.PressKey(KeyCode.Tab);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Tab);
            Assert.StartsWith("<color=#FFFFFFFF>", Text(Servers + "Server1/Temp/Name"));
        }

        [Fact]
        public void Entering_a_server_refuses_maintenance_and_stores_the_login_reply()
        {
            MakeAccount("captain1", "secret1");
            StartAtLogin();
            LoginToServerList("captain1", "secret1");
            // Server4, whose state sprite is ServerStates/0, is refused at once with Str(80).
            Click(Servers + "Server4/Temp/ClickBK");
            Click("UIRoot/LoginPanel/SelectServer/GotoGame");
            Assert.Equal(Str(80), Box);
            Click("MessageBox/Root/Ok");

            Click(Servers + "Server2/Temp/ClickBK");
            // The login box shows until the game server answers.
            Assert.True(Engine.Click(Obj("UIRoot/LoginPanel/SelectServer/GotoGame")));
            Assert.Equal(Str(10), Box);
            Until(() => SceneManager.GetActiveScene().name == "Menu", "the menu");
            Assert.Equal("captain1", Wars_Values.p_data.playerName);
            // The player data records server 2 and the account's PlayerID as id. Server 2's port
            // is saved as NFLServerPort, in text form.
            Assert.Equal(2, Wars_Values.p_data.serverID);
            Assert.Equal(m_Server.FindAccount("captain1").PlayerID, Wars_Values.p_data.id);
            Assert.Equal(m_Server.FindServer(2).Port.ToString(), PlayerPrefs.GetString("NFLServerPort"));
        }

        [Fact]
        public void A_player_last_in_a_battle_elsewhere_is_offered_that_server()
        {
            GameServerStandIn.Account account = MakeAccount("captain1", "secret1");
            // Setting LastBattleServerID to 3 on the stored player makes choosing Server1 bring up
            // a box naming server 3 between Str(78) and Str(79). Ok then logs in on server 3
            // instead.
            m_Server.Store.GetOrCreatePlayer(account, System.DateTime.Now).LastBattleServerID = 3;
            StartAtLogin();
            LoginToServerList("captain1", "secret1");
            Click(Servers + "Server1/Temp/ClickBK");
            Click("UIRoot/LoginPanel/SelectServer/GotoGame");
            Until(() => Box == Str(78) + m_Server.FindServer(3).ServerName + Str(79), "the recommended-server box");
            Click("MessageBox/Root/Ok");
            Until(() => Wars_Values.p_data.serverID == 3, "the login on server 3");
        }

        [Fact]
        public void Sdk_login_takes_the_third_party_answer_and_leaves_the_own_account_alone()
        {
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            // The SDK button logs in through the third-party path. It reaches the server list and
            // leaves NFLAcount empty, while m_Server holds an SDK account whose PlatID is the SDK
            // userId.
            Click(LoginPart + "SDK");
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null && Box == null, "the server list");
            Assert.Null(Box);
            Assert.Null(Obj(LoginPart.TrimEnd('/')));
            Assert.Equal("", Singleton<NFLDataMgr>.Instance.GetString("NFLAcount"));
            Assert.Equal(Wars_Values.playerSDKInfo.userId, m_Server.Store.FindSdkAccount(Wars_Values.playerSDKInfo.userId).PlatID);
        }

        [Fact]
        public void Back_returns_to_the_start_screen_and_the_tips_dialog_wires_its_buttons()
        {
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            // Return removes the login part and brings back the start screen's QuickStart.
            Click(LoginPart + "Return");
            Assert.Null(Obj(LoginPart.TrimEnd('/')));
            Assert.NotNull(Obj("UIRoot/StartGamePanel/Main/StartGame/QuickLoginSet/QuickStart"));

            GameObject okClicked = null;
            // Go becomes the OK label and the third string the content; the fourth argument stays
            // null. The last callback runs on OK and receives m_TipsOKBtn.
            Login.ShowTips("Stay", "Go", "Logged in elsewhere", null, go => okClicked = go);
            Assert.Equal("Logged in elsewhere", Text("UIRoot/LoginPanel/Tips/Content"));
            Assert.Equal("Go", Text("UIRoot/LoginPanel/Tips/OK/Text"));
            Click("UIRoot/LoginPanel/Tips/OK");
            Assert.Same(Login.m_TipsOKBtn, okClicked);
        }

        [Fact]
        public void On_pc_return_logs_in_and_tab_moves_the_focus()
        {
            // Return logs in once the login part has something to enter: here the saved account.
            MakeAccount("captain1", "secret1");
            PlayerPrefs.SetInt("IsSaveNFLCount", 1);
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", "secret1");
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/StartGame/AccountLogin");
            // Opening the login part focuses the account field. One frame of Tab moves the focus
            // to the password field.
            Assert.Same(Login.m_AccountInput.gameObject, EventSystem.current.currentSelectedGameObject);
            Input.PressKey(KeyCode.Tab);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Tab);
            Assert.Same(Login.m_PasswordInput.gameObject, EventSystem.current.currentSelectedGameObject);

            // The NFLLoginWebServer analytics events are counted first, so the wait can expect
            // exactly two more.
            int webLogins = GameAnalysticsHandler._ins.Events.Count(e => e == "NFLLoginWebServer");
            Input.PressKey(KeyCode.Return);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Return);
            // The start screen takes the same Return as a tap on its start region and logs in a
            // second time; both logins end on the server list.
            Until(() => GameAnalysticsHandler._ins.Events.Count(e => e == "NFLLoginWebServer") == webLogins + 2, "both logins");
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null && Box == null, "the server list");

            // With the platform set to Android and the login part shown again, three frames of
            // Return leave it open, so Return does not log in there.
            Application.platform = RuntimePlatform.Android;
            Click("UIRoot/LoginPanel/SelectServer/Return");
            Input.PressKey(KeyCode.Return);
            Engine.RunFrames(3, Frame);
            Input.ReleaseKey(KeyCode.Return);
            Assert.NotNull(Obj(LoginPart.TrimEnd('/')));
        }

        [Fact]
        public void Destroying_the_login_panel_unwires_its_handlers_and_the_start_screen()
        {
            StartAtLogin();
            // Starting the panel subscribes EventClass.OnSdkLogin and an onClick on AccountLogin.
            // Destroying the panel must clear both.
            Assert.NotNull(EventClass.OnSdkLogin);
            Object.Destroy(Obj("UIRoot/LoginPanel"));
            Assert.Null(EventClass.OnSdkLogin);
            Assert.Null(UGUIListener.Get(Obj("UIRoot/StartGamePanel/Main/StartGame/AccountLogin")).onClick);
        }

        [Fact]
        public void A_server_whose_state_does_not_parse_is_skipped_and_the_rest_are_listed()
        {
            StartAtLogin();
            // Reflection reaches the private list and ShowServers to feed entries directly.
            // ServerID 1 has RealStatus ?, which does not parse, while ServerID 2 has a readable
            // 1.
            FieldInfo listField = typeof(LoginPanel).GetField("m_ServersInfoList", BindingFlags.Instance | BindingFlags.NonPublic);
            List<ServerInfo> infos = (List<ServerInfo>)listField.GetValue(Login);
            infos.Add(new ServerInfo { ServerID = "1", ServerName = "Broken", ManualStatus = "-1", RealStatus = "?" });
            infos.Add(new ServerInfo { ServerID = "2", ServerName = "Fine", ManualStatus = "-1", RealStatus = "1" });
            typeof(LoginPanel).GetMethod("ShowServers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Login, null);
            Transform list = Login.m_ServersParent;
            // The assertions expect two children, with the readable entry under Server2 showing
            // its ServerName, Fine.
            Assert.Equal(2, list.childCount);
            Assert.Equal("Fine", list.Find("Server2/Temp/Name").GetComponent<Text>().text);
        }
    }
}
