/*
 * Drives the battle HUD from the battle scene base class. The test server's handlers feed chat,
 * hits, sinkings and timers to the client, and the tests read the result through scene paths and
 * component fields. Seats count from 0 and seat n appears as Ship n+1, so seat 2 is Ship 3; seat 0
 * is the player. Hit takes the attacking seat first and the target second, which the kill lines
 * confirm: Hit(0, 3, …, true) reads "You sank Ship 4!". Server replies arrive asynchronously, so
 * most checks poll with Until or advance a set time with Run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle screen's HUD in the example's battle scene: chat, remaining time, revive
    /// countdown, weapons and ammo, the kill feed and the officer-down icons, with what the server
    /// says of the battle.</summary>
    public class HudTests : BattleSceneTest
    {
        private const string Chat = "UIManager/SendMsgPanel2/Chat";
        private const string Bottom = Chat + "/Bottom";

        private static string[] Lines
        {
            // Reads only the rows that carry a BattleInfoCtrl, in child order, so Lines[1] is the
            // second such row.
            get { return Obj(Chat + "/Lines").GetComponentsInChildren<BattleInfoCtrl>().Select(l => l.text.text).ToArray(); }
        }

        private void Say(int seat, int channel, string text)
        {
            // The handler returns null on success and an error text otherwise, as the sinking
            // test's asserts show.
            Assert.Null(m_Server.Handlers.BattleChat(m_Server, m_Player.PlayerID, seat, channel, text));
        }

        [Fact]
        public void Chat_sends_by_button_and_return_and_shows_coloured_lines_and_laid_out_admin_rows()
        {
            EnterBattle();
            // Seat 2 on channel 2 arrives as a coloured "Ship 3:" prefix and raises the unread
            // count to 1 while the chat is closed.
            Say(2, 2, "Close up");
            Until(() => Obj("UIManager/SMSPanelForBattle2/ChatBtn/Tips") != null, "the unread mark");
            Assert.Equal("1", Text("UIManager/SMSPanelForBattle2/ChatBtn/Tips"));

            // Opening the chat hides the small chat button panel, and the channel label shows the
            // world channel, whose send button is shown.
            Click("UIManager/SMSPanelForBattle2/ChatBtn");
            Assert.False(Shown("UIManager/SMSPanelForBattle2"));
            Assert.Equal(new[] { "<color=#36F697FF>Ship 3:</color>Close up" }, Lines);
            Assert.Equal("[" + Str(5501) + "]", Text(Bottom + "/Channel"));
            Assert.True(Shown(Bottom + "/Send/World"));

            Type(Bottom + "/Input", "Hello fleet");
            // Sending goes to the server and returns as a new row of the player's name followed by
            // the text. It also clears the input and the unread mark.
            Click(Bottom + "/Send");
            Until(() => Lines.Length == 2, "the line back from the server");
            Assert.Equal(m_Player.Name + "Hello fleet", Lines[1]);
            Assert.Equal("", Obj(Bottom + "/Input").GetComponent<InputField>().text);
            Assert.False(ChatPanel._ins.Tips.activeSelf);

            Type(Bottom + "/Input", "By key");
            Key(KeyCode.Return);
            Until(() => Lines.Length == 3, "the line sent by Return");

            // Seat -1 on channel 3 makes an admin row. Its layout needs two frames to settle: the
            // message starts 64 wide of the name, is 236 wide and 25 high, and is fully opaque.
            Say(-1, 3, "The battle ends soon");
            Until(() => Obj(Chat + "/Lines/AdminLine(Clone)") != null, "the admin row");
            AdminInfoCtrl admin = Obj(Chat + "/Lines/AdminLine(Clone)").GetComponent<AdminInfoCtrl>();
            Engine.RunFrames(2, Frame);
            Assert.Equal("[GM] ", admin.AdminName.text);
            Assert.Equal(64f, admin.AdminMessage.rectTransform.anchoredPosition.x);
            Assert.Equal(236f, admin.AdminMessage.rectTransform.sizeDelta.x);
            Assert.Equal(25f, admin.adminInfo_LayOutElement.preferredHeight);
            Assert.Equal(1f, admin.AdminMessage.GetComponent<CanvasGroup>().alpha);

            // Close returns to the chat button panel, and Y opens the chat again. Escape closes
            // the chat but leaves the chat button shown.
            Click(Chat + "/Close");
            Assert.True(Shown("UIManager/SMSPanelForBattle2"));
            Key(KeyCode.Y);
            Assert.False(Shown("UIManager/SMSPanelForBattle2"));
            Key(KeyCode.Escape);
            Assert.False(Shown(Chat));
            Assert.True(Shown("UIManager/SMSPanelForBattle2/ChatBtn"));
        }

        [Fact]
        public void A_banned_player_is_told_and_sends_nothing()
        {
            // A ban timestamp of -1 bans the player: the error is shown, nothing is sent even
            // after 0.3 s, and the draft stays in the input.
            EnterBattle(p => p.ChatBanTimeStamp = -1);
            Click("UIManager/SMSPanelForBattle2/ChatBtn");
            Type(Bottom + "/Input", "Hello");
            Click(Bottom + "/Send");
            Assert.Equal(Str(5730), ErrorMessage.Instance.m_MsgText.text);
            Run(0.3f);
            Assert.Empty(Lines);
            Assert.Equal("Hello", Obj(Bottom + "/Input").GetComponent<InputField>().text);
        }

        [Fact]
        public void The_private_tab_keeps_the_draft_goes_to_the_picked_player_and_incoming_chat_refocuses()
        {
            EnterBattle();
            Click("UIManager/SMSPanelForBattle2/ChatBtn");
            Type(Bottom + "/Input", "psst");
            // Switching to the private tab hides the world input and carries the draft into the
            // private input.
            Click(Chat + "/Groups/" + Str(5505));
            Assert.Equal("[" + Str(5505) + "]", Text(Bottom + "/Channel"));
            Assert.False(Shown(Bottom + "/Input"));
            Assert.Equal("psst", Obj(Bottom + "/PrivateInput").GetComponent<InputField>().text);
            Assert.True(Shown(Bottom + "/Send/Other"));

            // The name entered in the player-name box becomes the private message's recipient.
            Click(Bottom + "/PlayerName");
            Type(Bottom + "/InputPlayerName/Name", "Ship 2");
            Click(Bottom + "/InputPlayerName/Ok");
            Assert.False(Shown(Bottom + "/InputPlayerName"));
            Assert.Equal("Ship 2", Text(Bottom + "/PlayerName"));
            Click(Bottom + "/Send");
            Until(() => Lines.Length == 1, "the private line");
            Assert.Equal(m_Player.Name + "psst", Lines[0]);

            // Selection is cleared first so the asserts can tell whether incoming chat selected
            // anything. A world line leaves it empty; a private line on channel 4 selects the
            // private input.
            EventSystem.current.SetSelectedGameObject(null);
            Say(1, 1, "On the world channel");
            Until(() => Lines.Length == 2, "the world line");
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            Say(1, 4, "To you");
            Until(() => Lines.Length == 3, "the private line to the player");
            Assert.Equal(Obj(Bottom + "/PrivateInput"), EventSystem.current.currentSelectedGameObject);
        }

        [Fact]
        public void The_remaining_time_comes_from_the_server_counts_down_and_switches_the_music_at_two_minutes()
        {
            // 122 s shows as 02:01 a second in. At 02:00 the music changes, so the track is
            // checked on both sides of that mark.
            m_Server.Handlers.BattleSeconds = 122;
            EnterBattle();
            Text time = Obj("UIManager/BattleRemainTime/Time").GetComponent<Text>();
            Until(() => time.text == "02:01", "the countdown");
            Assert.False(AudioController.IsPlaying("HeavyFighting05"));
            Until(() => time.text == "02:00", "two minutes left");
            Assert.True(AudioController.IsPlaying("HeavyFighting05"));

            // With the countdown component destroyed, the text stays at 02:00 through 1.5 s.
            Object.Destroy(Obj("UIManager/BattleRemainTime").GetComponent<BattleRemainTime>());
            Run(1.5f);
            Assert.Equal("02:00", time.text);
        }

        [Fact]
        public void A_sunk_player_counts_down_to_redeploy_by_a_blinking_clock_and_the_panel_closes_at_time_up()
        {
            // Half a second off the whole seconds, so a tick's digits do not hang on the network's delay.
            m_Server.Handlers.ReviveSeconds = 3.5;
            EnterBattle();
            ReviveTimePanel panel = UIManager.ins.GetCompByName<ReviveTimePanel>("ReviveTimePanel");
            // Seat 1 sinks the player, which opens the revive countdown with the first clock and
            // no deploy button.
            Hit(1, 0, KillMessageSlot.HitType.Normal, true);
            Until(() => Shown("UIManager/ReviveTimePanel"), "the revive countdown");
            Assert.True(Shown("UIManager/ReviveTimePanel/ClockBg1"));
            Assert.False(Shown("UIManager/ReviveTimePanel/Deploy"));
            Assert.Equal(Str(2144), Text("UIManager/ReviveTimePanel/Label"));
            Image clock = Obj("UIManager/ReviveTimePanel/ClockBg1/Clock").GetComponent<Image>();
            // The clock blinks: opaque at 0.25 s, transparent at 0.75 s. At about 1.1 s the digits
            // show 02, 3.5 s less the time passed.
            Run(0.25f);
            Assert.Equal(1f, clock.color.a);
            Run(0.5f);
            Assert.Equal(0f, clock.color.a);
            Run(0.35f);
            Assert.Equal("Number0", Sprite("UIManager/ReviveTimePanel/Tens"));
            Assert.Equal("Number2", Sprite("UIManager/ReviveTimePanel/Ones"));
            Assert.True(AudioController.IsPlaying("Countdown"));
            // At time up the panel closes showing 0 ones. Without a pending deploy, the map is not
            // opened.
            Until(() => !panel.gameObject.activeSelf, "time up");
            Assert.Equal("Number0", panel.DigitOnes.sprite.name);
            Assert.False(Shown("UIManager/MinimapPanel"));
        }

        [Fact]
        public void The_first_deploy_shows_the_deploy_button_and_both_it_and_time_up_open_the_map_for_deploying()
        {
            m_Server.Handlers.ReviveSeconds = 2;
            EnterBattle();
            // Flagging the first deploy swaps in the second clock and the deploy button and hides
            // the controls. The map does not allow deploying until time up.
            Wars_Values.CombatData.IsNeedDisploy = 1;
            MinimapPanel map = UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel");
            Hit(1, 0, KillMessageSlot.HitType.Normal, true);
            Until(() => Shown("UIManager/ReviveTimePanel/Deploy"), "the deploy button");
            Assert.True(Shown("UIManager/ReviveTimePanel/ClockBg2"));
            Assert.False(Shown("UIManager/CtrlUI"));
            Assert.False(map.isAllowDeploy);
            Run(1.5f);
            // After 1.5 of 2 s, plus whatever the sinking's delivery took, the progress slider
            // lies between 0.2 and 0.9.
            Slider slider = Obj("UIManager/ReviveTimePanel/Progress").GetComponent<Slider>();
            Assert.InRange(slider.value, 0.2f, 0.9f);
            Until(() => !Shown("UIManager/ReviveTimePanel"), "time up");
            Assert.True(map.isAllowDeploy && map.GetMapOpenState());

            map.SetVisible(false);
            // Seat 1 is fired again until its hit succeeds, which happens once the player's ship
            // is back at sea, so it can be sunk a second time.
            Until(() => m_Server.Handlers.ShipHit(m_Server, m_Player.PlayerID, 1, 0, 0, true) == null, "the ship back at sea");
            Until(() => Shown("UIManager/ReviveTimePanel/Deploy"), "the second countdown");
            // Deploy closes the panel early and opens the map for deploying.
            Click("UIManager/ReviveTimePanel/Deploy");
            Assert.False(Shown("UIManager/ReviveTimePanel"));
            Assert.True(map.isAllowDeploy && map.GetMapOpenState());
            // The flag is cleared and the old countdown's time is run past. It stays false, so
            // closing the panel ended that countdown.
            map.isAllowDeploy = false;
            Run(2.5f);
            Assert.False(map.isAllowDeploy);
        }

        [Fact]
        public void Weapon_buttons_come_from_the_ship_s_gun_sets_toggle_and_pick_the_firing_set()
        {
            EnterBattle();
            WeaponControl control = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI");
            const string icon = "UIManager/WeaponIcon";
            // Two gun sets give two buttons. Set 0 starts highlighted and firing.
            Assert.Equal(2, Obj(icon + "/List").transform.childCount);
            Assert.Equal("WeaponOn0", Sprite(icon + "/List/Weapon0"));
            Assert.Equal("Weapon1", Sprite(icon + "/List/Weapon1"));
            Assert.Equal("Attack0", Sprite(icon + "/Current"));
            Assert.True(control.m_IsGunUse);

            // The main button hides the list and swaps its sprite, and a second click swaps it
            // back.
            Click(icon + "/Main");
            Assert.False(Shown(icon + "/List"));
            Assert.Equal("WeaponsOpen", Sprite(icon + "/Main"));
            Click(icon + "/Main");
            Assert.Equal("WeaponsClose", Sprite(icon + "/Main"));
            // Picking set 1 moves the highlight and the firing icon to it.
            Click(icon + "/List/Weapon1");
            Assert.Equal(1, control.m_CurrentWeapon);
            Assert.Equal("Weapon0", Sprite(icon + "/List/Weapon0"));
            Assert.Equal("WeaponOn1", Sprite(icon + "/List/Weapon1"));
            Assert.Equal("Attack1", Sprite(icon + "/Current"));
        }

        [Fact]
        public void The_ammo_button_switches_gun_set_1_on_the_server_and_back()
        {
            EnterBattle();
            // Each press toggles gun set 1's ammo on the server: added to the changed sets, then
            // removed again.
            Click("UIManager/Ammo/AmmoBtn");
            Until(() => m_Player.ChangedAmmoGunSets.Contains(1), "the ammo change");
            Click("UIManager/Ammo/AmmoBtn");
            Until(() => m_Player.ChangedAmmoGunSets.Count == 0, "the ammo back");
        }

        [Fact]
        public void Hits_count_in_streaks_that_end_when_they_fade_and_fire_and_flooding_on_board_are_shown()
        {
            EnterBattle();
            const string feed = "UIManager/KillMessage";
            // Only the player's hits count. Two normal hits give 2 with no tens digit, one plane
            // hit gives 1, and seat 1 setting seat 2 on fire shows no fire alert. Three hits
            // landed on seat 1, so three hit effects sit at Ship 2.
            Hit(2, 1, KillMessageSlot.HitType.Normal);
            Hit(1, 2, KillMessageSlot.HitType.OnFire);
            Hit(0, 1, KillMessageSlot.HitType.Normal);
            Hit(0, 1, KillMessageSlot.HitType.Normal);
            Hit(0, 3, KillMessageSlot.HitType.HitPlane);
            Until(() => Shown(feed + "/PlaneHits"), "the plane hit");
            Assert.Equal("Digit2", Sprite(feed + "/Hits/Ones"));
            Assert.False(Shown(feed + "/Hits/Tens"));
            Assert.Equal("Digit1", Sprite(feed + "/PlaneHits/Ones"));
            Assert.False(Shown(feed + "/OnFire"));
            Vector3 target = GameObject.Find("Ship 2").transform.position;
            Assert.Equal(3, Object.FindObjectsOfType<Wars_HitParticles>().Count(e => e.transform.position == target));

            // Fire and flooding on the player's own ship show as alerts without a count.
            Hit(1, 0, KillMessageSlot.HitType.OnFire);
            Hit(3, 0, KillMessageSlot.HitType.Flooding);
            Until(() => Shown(feed + "/Flooding"), "the flooding alert");
            Assert.True(Shown(feed + "/OnFire"));
            Assert.False(Shown(feed + "/OnFire/Ones"));

            // After 3.2 s every row has faded. The next hit starts a fresh streak at 1.
            Run(3.2f);
            Assert.False(Shown(feed + "/Hits") || Shown(feed + "/OnFire") || Shown(feed + "/Flooding"));
            Hit(0, 1, KillMessageSlot.HitType.Normal);
            Until(() => Shown(feed + "/Hits"), "a new streak");
            Assert.Equal("Digit1", Sprite(feed + "/Hits/Ones"));
        }

        [Fact]
        public void Hit_streaks_count_on_rows_without_an_animated_icon()
        {
            EnterBattle();
            const string feed = "UIManager/KillMessage";
            // Rows without an animated icon still count their hits.
            KillMessage.Instance.HitMessage.AnimatorIcon = KillMessage.Instance.HitPlaneMessage.AnimatorIcon = null;
            Hit(0, 1, KillMessageSlot.HitType.Normal);
            Hit(0, 3, KillMessageSlot.HitType.HitPlane);
            Until(() => Shown(feed + "/PlaneHits/Icon"), "the plane hit");
            Assert.Equal("Digit1", Sprite(feed + "/Hits/Ones"));
            Assert.Equal("Digit1", Sprite(feed + "/PlaneHits/Ones"));
        }

        [Fact]
        public void Sinkings_show_at_most_three_fading_kill_lines_and_the_player_s_kills_queue_prompts()
        {
            EnterBattle();
            KillMessage kills = KillMessage.Instance;
            // Five seconds per kill prompt sets the range checked below.
            kills.KillPromptLength = 5f;
            Hit(0, 1, KillMessageSlot.HitType.Normal, true);
            Hit(0, 3, KillMessageSlot.HitType.Normal, true);
            Hit(5, 2, KillMessageSlot.HitType.Normal, true);
            Hit(4, 5, KillMessageSlot.HitType.Normal, true);
            // A missing seat, or a sunk ship firing, is refused with the handler's error text.
            Assert.Equal("no such seats in the player's battle", m_Server.Handlers.ShipHit(m_Server, m_Player.PlayerID, 0, 10, 0, true));
            Assert.Equal("the ship at seat 1 is sunk", m_Server.Handlers.ShipHit(m_Server, m_Player.PlayerID, 1, 0, 0, false));
            // Of four sinkings only the last three lines remain. Player and seat 4 lines are in
            // the friend colour, and seat 5's line in the enemy colour.
            System.Func<KillMessageSlot[]> shown = () => kills.GridRoot.GetComponentsInChildren<KillMessageSlot>();
            Until(() => shown().Any(l => l.Message.text == "Ship 5 sank Ship 6"), "the fourth line");
            Assert.Equal(new[] { "You sank Ship 4!", "Ship 6 sank Ship 3", "Ship 5 sank Ship 6" }, shown().Select(l => l.Message.text).ToArray());
            Assert.Equal(new[] { kills.Friend, kills.Enemy, kills.Friend }, shown().Select(l => l.Message.color).ToArray());

            float promptSeconds = 0f;
            // The player sank two ships, so two 5 s prompts queue. The prompt stays up past one
            // length but ends by two, allowing for time spent before this loop.
            while (kills.KillPromptObj.activeSelf)
            {
                Engine.RunFrame(Frame);
                promptSeconds += Frame;
            }
            Assert.InRange(promptSeconds, 5.5f, 10.1f);
            Assert.Empty(shown());
        }

        [Fact]
        public void A_sunk_player_s_officers_aboard_show_down_and_fade_and_their_rows_serve_again()
        {
            m_Server.Handlers.ReviveSeconds = 0;
            // The sunk player's ship carries officers 1001 and 1002, so two down rows appear.
            EnterBattle(p => p.Officers[0].dock = 0);
            Transform feed = Obj("UIManager/KillOfficerMessage").transform;
            System.Func<KillOfficerMessageSlot[]> shown = () => feed.Find("Grid").GetComponentsInChildren<KillOfficerMessageSlot>();
            Hit(1, 0, KillMessageSlot.HitType.Normal, true);
            Until(() => shown().Length == 2, "the officers down");
            Assert.Equal(new[] { 1001, 1002 }, shown().Select(r => r.Icon.GetOfficerID()).ToArray());
            Assert.Equal(new[] { Str(2266), Str(2266) }, shown().Select(r => r.Message.text).ToArray());
            // Rows are part-faded at 2.5 s and gone by 3.1 s.
            Run(2.5f);
            Assert.InRange(shown()[0].GetComponent<CanvasGroup>().alpha, 0.2f, 0.8f);
            Run(0.6f);
            Assert.Empty(shown());

            // A second sinking shows two rows again. Three slots exist counting inactive ones, so
            // the rows were reused instead of two more being added.
            Hit(1, 0, KillMessageSlot.HitType.Normal, true);
            Until(() => shown().Length == 2, "the officers down again");
            Assert.Equal(3, feed.GetComponentsInChildren<KillOfficerMessageSlot>(true).Length);
        }
    }
}
