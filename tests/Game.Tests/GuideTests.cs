/*
 * Exercises the lobby's level-limit notice and menu tutorial from login onward. It checks each
 * step's narration and pointing finger, and the tutorial progress held by the client, the
 * analytics events and the test server. A new player reaches the lobby through the battle
 * tutorial, whose last step reports completion. A returning player is seeded with stored progress
 * or level and goes straight to the lobby. Several tests edit the guide manager's level, paragraph
 * and step lists before the tutorial starts, so a step can be emptied, marked or inserted.
 */
using System;
using System.Threading;
using GameServerStandIn;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level-limit notice and the menu tutorial in the example's lobby.</summary>
    public class GuideTests : LoginSceneTest
    {
        /// <summary>
        /// Ends in a slash so a child name such as Title, Confirm or Close can be appended
        /// directly.
        /// </summary>
        private const string Notice = "UIManager/LvLimitPanel/Body/";
        /// <summary>
        /// Clicking this object is how the tests pass a narrated step on to the next one.
        /// </summary>
        private const string Officer = "Guide/OfficerComment";

        /// <summary>The lobby, two frames after it loaded.</summary>
        private void EnterLobbyAndSettle(Action<PlayerState> setUp = null)
        {
            EnterLobby(setUp);
            // The two frames let lobby start-up work, such as opening the notice or resuming a
            // stored tutorial, run before a test asserts on it.
            Engine.RunFrames(2, Frame);
        }

        /// <summary>A new player's first lobby: the battle tutorial's last step reports it done, and the
        /// server's answer brings level 1, whose unlocks the lobby shows.</summary>
        private void EnterFirstLobby()
        {
            // Progress 0 and level 0 make the player new, so login leads into the battle tutorial
            // instead of the lobby.
            QuickLogin(p => { p.Progress = 0; p.Level = 0; });
            // The tutorial scene appears asynchronously. One frame after it appears lets it start
            // before its step is forced.
            Until(() => NFLSceneManager._instance is TutorialManager, "the tutorial");
            Engine.RunFrame(Frame);
            ((TutorialManager)NFLSceneManager._instance).CurrentStep = Step.Step17;
            // The lobby only appears once the server has answered the completion report, so it is
            // polled for.
            Until(() => Obj("UIManager/MainMenuPanel") != null, "the lobby");
            Engine.RunFrames(2, Frame);
        }

        private static GuidePlayManager Manager
        {
            // Looked up by path on every read, so it throws if the Guide object is absent.
            get { return Obj("Guide/GuidePlayManager").GetComponent<GuidePlayManager>(); }
        }

        private static LvLimitPanel Limit
        {
            get { return Obj("UIManager/LvLimitPanel").GetComponent<LvLimitPanel>(); }
        }

        /// <summary>The officer's narration, or null when none is on show.</summary>
        private static string Narration
        {
            // The object is checked first, so a missing officer gives null instead of reading text
            // from nothing.
            get { return Obj(Officer) == null ? null : Text(Officer + "/Text"); }
        }

        [Fact]
        public void Entering_the_lobby_shows_the_levels_unlocks_and_dismissing_starts_its_tutorial()
        {
            EnterFirstLobby();
            Assert.Equal(Str(2177), Text(Notice + "Title"));
            Assert.Equal("Dock: armor", Text(Notice + "Items/Item(Clone)/Text"));
            // Items has three children, two of them the unlock rows, hence the subtraction.
            Assert.Equal(2, Obj(Notice + "Items").transform.childCount - 1);
            // The notice plays its sound and holds the tutorial back, so no narration is shown
            // yet.
            Assert.True(AudioController.IsPlaying("New_Function"));
            Assert.Null(Narration);

            // Opening a panel from the menu hides the notice, and closing that panel brings the
            // notice back with the same rows.
            Click("UIManager/MainMenuPanel/Armor");
            Engine.RunFrame(Frame);
            Assert.Null(Obj(Notice + "Title"));

            Click("UIManager/ArmorPanel/Close");
            Engine.RunFrame(Frame);
            Assert.Equal("Dock: armor", Text(Notice + "Items/Item(Clone)/Text"));
            // Confirm dismisses the notice and starts the level's tutorial at its first narration.
            Click(Notice + "Confirm");
            Assert.Null(Obj(Notice + "Title"));
            Assert.Equal(Str(5101), Narration);
            Assert.True(Limit.IsNowInGuide());
        }

        [Fact]
        public void The_tutorial_is_clicked_through_with_progress_stored_on_the_server_and_in_analytics()
        {
            EnterFirstLobby();
            // Close, like Confirm, lets the tutorial begin once the notice is gone.
            Click(Notice + "Close");
            // Passing the first narration dims the screen and moves the finger onto the button
            // this step waits for.
            Click(Officer);
            Assert.True(Obj("Guide/Background").activeSelf);
            Assert.Equal(Obj("UIManager/MainMenuPanel/Armor").transform.position, Obj("Guide/PressFinger").transform.position);
            Click("UIManager/MainMenuPanel/Armor");
            Assert.Equal(Str(5102), Narration);
            Click(Officer);
            // One tap raises the fore belt from 10.0 to 10.1 inches, and that change is what moves
            // the step on to the next narration.
            Tap("UIManager/ArmorPanel/BeltFore/Add");
            Assert.Equal(Str(5103), Narration);
            Assert.Equal("10.1 Inch", Text("UIManager/ArmorPanel/BeltFore/Value"));
            Click(Officer);
            Click("UIManager/ArmorPanel/Close");
            // Closing the armor panel ends the first paragraph. Progress 3 is set on the client
            // and in analytics at once, but the server copy is polled because its request is
            // answered asynchronously.
            Assert.Equal(3, Wars_Values.p_data.progress);
            Assert.Contains("MissionEnd:3", GameAnalysticsHandler._ins.Events);
            Until(() => m_Player.Progress == 3, "the stored progress");

            Assert.Equal(Str(5104), Narration);
            Click(Officer);
            // The Battle button ends the last paragraph: progress reaches 4 and no tutorial,
            // background or narration is left.
            Click("UIManager/MainMenuPanel/Battle");
            Assert.NotNull(Obj("UIManager/BattleModeSelectPanel"));
            Until(() => m_Player.Progress == 4, "the stored progress");
            Assert.False(Manager.IsInGuide());
            Assert.False(Manager.BackgroundObj.activeSelf);
            Assert.Null(Narration);
        }

        [Fact]
        public void Jumps_to_a_paragraph_or_step_and_NoSendProgress_steps_keep_progress_off_the_server()
        {
            EnterFirstLobby();
            Click(Notice + "Confirm");
            // Lands on the narration that the click-through reaches third.
            Manager.GoSpecificGuide(2);
            Assert.Equal(Str(5103), Narration);

            // Marks the Battle step of paragraph 1. The client and analytics still reach 4, as the
            // next asserts show.
            Manager.LvGuideList[0].ParagraphList[1].PlayList[1].NoSendProgress = true;
            Manager.GoSpecificParagraph(1);
            Assert.Equal(Str(5104), Narration);
            Click(Officer);
            Click("UIManager/MainMenuPanel/Battle");
            Assert.Equal(4, Wars_Values.p_data.progress);
            Assert.Contains("MissionEnd:4", GameAnalysticsHandler._ins.Events);
            // The sleep and frames give any progress request time to reach the server and be
            // answered. The server still holding the battle tutorial's completion value therefore
            // shows that none was sent.
            Thread.Sleep(200);
            Engine.RunFrames(5, Frame);
            Assert.Equal(GameRequestHandlers.TutorialDoneProgress, m_Player.Progress);
        }

        [Fact]
        public void A_returning_player_resumes_by_the_stored_progress_without_the_notice_and_a_due_check_waits_for_the_menu()
        {
            // Progress 3 resumes at paragraph 1 straight away, and the level notice is skipped.
            EnterLobbyAndSettle(p => p.Progress = 3);
            Assert.Equal(Str(5104), Narration);
            Assert.Null(Obj(Notice + "Title"));
            Click(Officer);
            Click("UIManager/MainMenuPanel/Armor");
            // A check made while the armor panel is open shows nothing. The due narration returns
            // one frame after the panel closes.
            Wars_Values.p_data.CheckGuide();
            Assert.Null(Narration);
            Click("UIManager/ArmorPanel/Close");
            Engine.RunFrame(Frame);
            Assert.Equal(Str(5104), Narration);
        }

        [Fact]
        public void A_player_who_finished_the_menu_tutorial_meets_neither_the_notice_nor_the_tutorial()
        {
            // With progress 4 both paragraphs are done, so nothing is shown and the server's value
            // is left untouched.
            EnterLobbyAndSettle(p => p.Progress = 4);
            Assert.Null(Obj(Notice + "Title"));
            Assert.Null(Narration);
            Assert.False(Limit.IsNowInGuide());
            Assert.Equal(4, m_Player.Progress);
        }

        [Fact]
        public void With_the_menu_tutorial_done_the_check_starts_the_war_tutorial_and_below_two_nothing()
        {
            EnterLobbyAndSettle(p => p.Level = 2);
            // The level 2 war guide is built by hand: one plain step carrying its own narration,
            // in a single paragraph.
            Wars_Values.p_data.progress = 1;
            WarGuidePlayManager war = Obj("Guide/WarGuidePlayManager").GetComponent<WarGuidePlayManager>();
            GuideBase step = Make("MissionStep", war.transform, typeof(GuideBase)).GetComponent<GuideBase>();
            step.MsgID = 5105;
            GuidePlayManager.GuideParagraph paragraph = new GuidePlayManager.GuideParagraph();
            paragraph.PlayList.Add(step);
            GuidePlayManager.LvGuide level2 = new GuidePlayManager.LvGuide { Lv = 2 };
            level2.ParagraphList.Add(paragraph);
            war.LvGuideList.Add(level2);

            // At progress 1 the check starts nothing. At progress 4 it starts the hand-built war
            // guide.
            Limit.CheckGuide();
            Assert.False(Limit.IsNowInGuide());

            Wars_Values.p_data.progress = 4;
            Limit.CheckGuide();
            Assert.True(war.IsInGuide());
            Assert.Equal(Str(5105), Narration);
        }

        [Fact]
        public void Starting_a_level_without_a_tutorial_leaves_no_tutorial_running()
        {
            EnterLobbyAndSettle(p => p.Level = 2);
            Assert.Null(Obj(Notice + "Title"));
            // The lobby at level 2 shows no notice, and StartGuide leaves neither the manager nor
            // the panel reporting a tutorial.
            Limit.StartGuide();
            Assert.False(Manager.IsInGuide());
            Assert.False(Limit.IsNowInGuide());
        }

        [Fact]
        public void The_level_gate_answers_with_or_without_its_message_and_a_level_up_shows_its_unlocks()
        {
            EnterFirstLobby();
            Click(Notice + "Close");
            // DockArmor is open at level 1, while Officers needs level 3. Only IsLevelEnough
            // raises the error message for the closed one.
            Assert.True(LvLimitPanel.IsLevelEnough(WarsLvLimitType.DockArmor));
            Assert.False(LvLimitPanel.IsLevelEnoughNoMsg(WarsLvLimitType.Officers));
            Assert.False(ErrorMessage.Instance.m_RootObj.activeSelf);
            Assert.False(LvLimitPanel.IsLevelEnough(WarsLvLimitType.Officers));
            Assert.Equal("Reach level 3 to unlock this.", ErrorMessage.Instance.m_MsgText.text);

            // One frame after the level rises to 3, the notice opens again, listing the officers
            // unlock.
            Wars_Values.p_data.SetLevel(3);
            Engine.RunFrame(Frame);
            Assert.Equal("Officers", Text(Notice + "Items/Item(Clone)/Text"));
            Assert.True(LvLimitPanel.IsLevelEnough(WarsLvLimitType.Officers));
        }

        [Fact]
        public void A_step_skips_missing_narration_and_once_ended_its_button_no_longer_advances_the_tutorial()
        {
            EnterFirstLobby();
            GuideBase first = Manager.LvGuideList[0].ParagraphList[0].PlayList[0];
            // With no narration and no target, the first step plays silently but still shows the
            // finger.
            first.MsgID = -1;
            first.TargetUI = null;
            Click(Notice + "Confirm");
            Assert.Null(Narration);
            Assert.True(Obj("Guide/PressFinger").activeSelf);
            Click("UIManager/MainMenuPanel/Armor");
            Assert.Equal(Str(5102), Narration);

            // The first step has ended, so clicking Armor again leaves the tutorial on its second
            // narration.
            Click("UIManager/ArmorPanel/Close");
            Click("UIManager/MainMenuPanel/Armor");
            Assert.Equal(Str(5102), Narration);
        }

        [Fact]
        public void A_mission_step_waits_for_the_tasks_panels_reward_button()
        {
            EnterFirstLobby();
            // Builds a tasks panel whose reward button starts hidden, then puts a mission step
            // ahead of the first paragraph.
            GameObject tasks = Make("TasksPanel", Obj("UIManager").transform, typeof(TasksPanel));
            GameObject reward = Example.Scenes.Button("Reward", tasks.transform, "Reward");
            reward.SetActive(false);
            tasks.GetComponent<TasksPanel>().m_RewardBtn = reward;
            MissionGuide mission = Make("MissionStep", Obj("Guide/GuidePlayManager").transform, typeof(MissionGuide)).GetComponent<MissionGuide>();
            mission.MsgID = 5105;
            Manager.LvGuideList[0].ParagraphList[0].PlayList.Insert(0, mission);

            Click(Notice + "Confirm");
            // While the reward button is hidden the mission step narrates nothing. Two frames
            // after the button appears it narrates, and clicking the button moves on to the
            // original first step.
            Engine.RunFrames(3, Frame);
            Assert.Null(Narration);
            reward.SetActive(true);
            Engine.RunFrames(2, Frame);
            Assert.Equal(Str(5105), Narration);
            Click(Officer);
            Click("UIManager/TasksPanel/Reward");
            Assert.Equal(Str(5101), Narration);
        }

        [Fact]
        public void A_message_box_step_puts_the_finger_on_the_boxs_confirm_button_or_ends_at_once()
        {
            EnterFirstLobby();
            Click(Notice + "Confirm");
            Manager.GoSpecificParagraph(1);
            Click(Officer);
            // With a message box up when the Battle step plays, the finger moves onto the box's
            // confirm button.
            MessageBox.Show(new MessageBoxInfo { contentStr = "Ready?" });
            Click("UIManager/MainMenuPanel/Battle");
            RectTransform finger = Manager.PressFinger;
            Assert.Equal(MessageBox.ins.GetConfirmButton().transform, finger.parent);
            Assert.True(Manager.IsInGuide());
            // Confirming the box ends the tutorial, and the finger goes back under the Guide
            // object, hidden.
            Click("MessageBox/Root/Ok");
            Assert.Null(Box);
            Assert.False(Manager.IsInGuide());
            Assert.Equal(Obj("Guide").transform, finger.parent);
            Assert.False(finger.gameObject.activeSelf);
        }

        [Fact]
        public void The_special_play_starts_the_return_step_away_from_the_menu_and_else_goes_on()
        {
            EnterFirstLobby();
            Click(Notice + "Confirm");
            // At the menu, SpecialPlay goes on to the next narration. Once the armor panel is open
            // it plays a different narration instead.
            Manager.SpecialPlay();
            Assert.Equal(Str(5102), Narration);
            Click("UIManager/MainMenuPanel/Armor");
            Manager.SpecialPlay();
            Assert.Equal(Str(5106), Narration);
        }
    }
}
