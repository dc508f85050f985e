/*
 * Covers the login scene's start screen from boot to the server list. Each test boots through
 * StartAtLogin and reads the UI tree under UIRoot by path. It clicks buttons, presses keys or runs
 * frames, then checks panels, the login music, the store, analytics events and stored account
 * values. Tests that boot twice reset the engine and hook the scenes again in between. The last
 * test loads the first scene and follows the logo's CanvasGroup alpha over time until the next
 * scene loads.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartScreenTests : LoginSceneTest
    {
        /// <summary>
        /// Path prefix of the start part inside StartGamePanel; trimming the slash names the part
        /// itself.
        /// </summary>
        private const string StartGame = "UIRoot/StartGamePanel/Main/StartGame/";

        [Fact]
        public void Boot_shows_the_own_login_or_signs_in_through_the_sdk()
        {
            StartAtLogin();
            Assert.NotNull(Obj(StartGame + "AccountLogin"));

            // Reset and Hook run before the second boot, so it starts from a fresh engine with the
            // scene hooks in place.
            Engine.Reset();
            Scenes.Hook();
            // With own login off, boot signs in through the SDK: the start part never appears and
            // the SDK user id is copied into the fresh player info.
            GameSetting.ins.IsUseOwnLogin = false;
            Wars_Values.playerSDKInfo = new SDKPlayerInfo();
            StartAtLogin();
            Assert.Null(Obj(StartGame.TrimEnd('/')));
            Assert.Equal(SDKHandler.ins.UserId, Wars_Values.playerSDKInfo.userId);
        }

        [Fact]
        public void Start_plays_the_login_music_opens_the_store_and_shows_the_set_for_the_saved_account()
        {
            StartAtLogin();
            Assert.True(AudioController.IsPlaying("login_interface"));
            Assert.True(Purchaser.Instance.IsCreated);
            Assert.Contains("EnterStartGamePanel", GameAnalysticsHandler._ins.Events);
            // Without a saved account, the quick-login set shows, and the normal set and
            // ClearQuickReg are absent.
            Assert.NotNull(Obj(StartGame + "QuickLoginSet"));
            Assert.Null(Obj(StartGame + "NormalLoginSet"));
            Assert.Null(Obj(StartGame + "ClearQuickReg"));

            // Saving an account name under NFLAcount and rebuilding the panel swaps the quick set
            // for the normal one.
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            GameObject.Find("UIRoot/StartGamePanel").GetComponent<StartGamePanel>().InitializeStartGamePanelUI();
            Assert.NotNull(Obj(StartGame + "NormalLoginSet"));
            Assert.Null(Obj(StartGame + "QuickLoginSet"));
        }

        [Fact]
        public void Tapping_the_start_region_or_pressing_return_logs_in_the_saved_account()
        {
            // The account exists and its name and password are stored, so tapping the region logs
            // in with them.
            MakeAccount("captain1", "secret1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", "captain1");
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", "secret1");
            StartAtLogin();
            Click(StartGame + "NormalLoginSet/ClickRegion");
            // A good login shows no notice, leaves isFirsted false and removes the start panel's
            // Main; the server list follows later.
            Assert.Null(Obj("UIRoot/Notice"));
            Assert.False(Wars_Values.isFirsted);
            Assert.Null(Obj("UIRoot/StartGamePanel/Main"));
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null, "the server list");

            Engine.Reset();
            Scenes.Hook();
            StartAtLogin();
            // Return is held for one frame, then released.
            Input.PressKey(KeyCode.Return);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Return);
            Until(() => Obj("UIRoot/LoginPanel/SelectServer") != null, "the server list after Return");
        }

        [Fact]
        public void Account_login_opens_the_login_part_and_settings_open_the_settings()
        {
            StartAtLogin();
            Click("UIRoot/StartGamePanel/Main/Setting");
            // The settings button opens SettingMain inside the start panel.
            Assert.NotNull(Obj("UIRoot/StartGamePanel/SettingMain"));
            Click(StartGame + "AccountLogin");
            Assert.NotNull(Obj("UIRoot/LoginPanel/LoginPart"));
            Assert.NotNull(Obj("UIRoot/LoginPanel/LoginMask"));
            Assert.Null(Obj("UIRoot/StartGamePanel/Main"));
            // Account login shows the login part with its mask, removes Main and opens no message
            // box.
            Assert.Null(Box);
        }

        [Fact]
        public void Each_login_part_turns_the_input_mask_off_when_shown()
        {
            StartAtLogin();
            // Each part is shown with the mask on, and showing it must turn the mask off.
            foreach (string part in new[] { "LoginPart", "RegisterNew", "SelectServer" })
            {
                UIMask.ins.SetEnable(true);
                GameObject go = Login.transform.Find(part).gameObject;
                go.SetActive(true);
                Assert.False(UIMask.ins.m_MaskObj.activeSelf, part);
                go.SetActive(false);
            }
            // Showing the server list's ScrollView again on its own also turns the mask off.
            UIMask.ins.SetEnable(true);
            Login.transform.Find("SelectServer/ScrollView").gameObject.SetActive(false);
            Login.transform.Find("SelectServer").gameObject.SetActive(true);
            UIMask.ins.SetEnable(true);
            Login.transform.Find("SelectServer/ScrollView").gameObject.SetActive(true);
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
        }

        [Fact]
        public void The_logo_fades_in_holds_fades_out_and_loads_the_start_scene()
        {
            SceneManager.LoadScene(Scenes.First);
            // Counting elapsed time: at about 1.1 s the logo is half faded in, at 2.2 s it is
            // full, at 3.2 s it is half faded out with Splash still active, and by 4.8 s the Logo
            // scene is active.
            Engine.RunFrame(0.1f);
            CanvasGroup logo = Obj("LogoCanvas/Logo").GetComponent<CanvasGroup>();
            Engine.RunSeconds(1f, 0.1f);
            Assert.InRange(logo.alpha, 0.4f, 0.6f);
            Engine.RunSeconds(1.1f, 0.1f);
            Assert.InRange(logo.alpha, 0.95f, 1f);
            Engine.RunSeconds(1f, 0.1f);
            Assert.InRange(logo.alpha, 0.4f, 0.6f);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Engine.RunSeconds(1.6f, 0.1f);
            Assert.Equal("Logo", SceneManager.GetActiveScene().name);
        }
    }
}
