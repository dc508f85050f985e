/*
 * Walks the lobby's armor panel, battle mode selection, matchmaking wait panel and gained-goods
 * popup after login. It checks what is shown against the test server's stored player and
 * Wars_Values.p_data. Armor is stored in tenths of an inch, so a stored 101 shows as 10.1 Inch and
 * one tap moves it by 1. Panels open by clicks on scene paths, and several tests run seconds of
 * frames so that opening transitions and countdowns finish before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServerStandIn;
using MsgClass;
using NFLCfg;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests : LoginSceneTest
    {
        private const string Armor = "UIManager/ArmorPanel/";

        private void OpenArmor()
        {
            Click("UIManager/MainMenuPanel/Armor");
            // The 0.3 s lets the opening transition finish and the input mask clear.
            Engine.RunSeconds(0.3f, Frame);
        }

        [Fact]
        public void Armor_panel_opens_with_the_docked_ship_and_closes_to_the_menu()
        {
            EnterLobby();
            Assert.True(AudioController.IsPlaying("Menu_bgm"));
            Click("UIManager/MainMenuPanel/Armor");
            // The mask blocks input while the panel opens.
            Assert.True(UIMask.ins.m_MaskObj.activeSelf);
            Engine.RunSeconds(0.3f, Frame);
            Assert.False(UIMask.ins.m_MaskObj.activeSelf);
            Assert.Equal("10.0 Inch", Text(Armor + "BeltFore/Value"));
            Assert.Equal("6.0 Inch", Text(Armor + "DeckAft/Value"));
            Assert.Equal("1400/1500", Text(Armor + "Displacement"));
            Assert.Equal("1000", Text(Armor + "Silver"));
            Assert.Equal("100", Text(Armor + "Gold"));
            Assert.Equal("0", Text(Armor + "Cost"));
            // The menu is gone while the armor panel is open, and it comes back when the panel
            // closes.
            Assert.Null(Obj("UIManager/MainMenuPanel"));

            Click(Armor + "Close");
            Assert.NotNull(Obj("UIManager/MainMenuPanel"));
            Assert.Null(Obj("UIManager/ArmorPanel"));
        }

        [Fact]
        public void Armor_changes_by_tap_hold_and_keys_with_displacement_cost_and_colours()
        {
            EnterLobby();
            OpenArmor();
            // One tap adds 0.1 inch to the fore belt, changes the value's colour, costs 10 and
            // adds 2 to displacement.
            Tap(Armor + "BeltFore/Add");
            Assert.Equal("10.1 Inch", Text(Armor + "BeltFore/Value"));
            Assert.NotEqual(Color.white, Obj(Armor + "BeltFore/Value").GetComponent<Text>().color);
            Assert.Equal("10", Text(Armor + "Cost"));
            Assert.Equal("1402/1500", Text(Armor + "Displacement"));

            // AllDeck lowers every deck section by 0.1. The cost expression refunds three sections
            // at 6 each against the earlier 10, giving -8.
            Tap(Armor + "AllDeck/Minus");
            Assert.Equal("5.9 Inch", Text(Armor + "DeckFore/Value"));
            Assert.Equal("5.9 Inch", Text(Armor + "DeckAft/Value"));
            Assert.Equal((10 - 3 * 6).ToString(), Text(Armor + "Cost"));

            // Holding for 1.5 s repeats the add, landing somewhere between 10.5 and 11.2 inches.
            Example.Program.Press(Obj(Armor + "BeltMid/Add"), 1.5f);
            // Invariant culture makes the decimal point a dot whatever the machine's locale.
            float held = float.Parse(Text(Armor + "BeltMid/Value").Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(held, 10.5f, 11.2f);

            Input.PressKey(KeyCode.F);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.F);
            Engine.RunFrames(2, Frame);
            // F adds one step. The 0.01 keeps a float product such as 107.99 from truncating to
            // 107, so 10.8 becomes 108 + 1 and is expected as 10.9.
            Assert.Equal(((int)(held * 10 + 0.01f) + 1) / 10f, float.Parse(Text(Armor + "BeltMid/Value").Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture), 2);

            // Adding past the displacement limit is taken back with a warning.
            Example.Program.Press(Obj(Armor + "AllDeck/Add"), 4f);
            // Holding AllDeck add for 4 s pushes past 1500, so the warning shows and displacement
            // stays within the limit.
            Assert.Equal(Str(4906), ErrorMessage.Instance.m_MsgText.text);
            Assert.True(int.Parse(Text(Armor + "Displacement").Split('/')[0]) <= 1500);
        }

        [Fact]
        public void A_tap_on_minus_brings_armor_down_to_zero()
        {
            // The fore belt starts at 1, that is 0.1 inch. One minus reaches 0.0, and a second
            // minus leaves the cost at -5.
            EnterLobby(p => p.Ships[0].Armor = new[] { 1, 100, 100, 60, 60, 60 });
            OpenArmor();
            Tap(Armor + "BeltFore/Minus");
            Assert.Equal("0.0 Inch", Text(Armor + "BeltFore/Value"));
            Tap(Armor + "BeltFore/Minus");
            Assert.Equal("-5", Text(Armor + "Cost"));
        }

        [Fact]
        public void Reset_restores_the_fitted_armor()
        {
            EnterLobby();
            OpenArmor();
            // Reset with nothing changed shows one message. Backspace after a change shows another
            // and restores 10.0 and a zero cost.
            Click(Armor + "Reset");
            Assert.Equal(Str(224), ErrorMessage.Instance.m_MsgText.text);
            Tap(Armor + "BeltFore/Add");
            Input.PressKey(KeyCode.Backspace);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Backspace);
            Assert.Equal(Str(222), ErrorMessage.Instance.m_MsgText.text);
            Assert.Equal("10.0 Inch", Text(Armor + "BeltFore/Value"));
            Assert.Equal("0", Text(Armor + "Cost"));
        }

        [Fact]
        public void Applying_armor_is_refused_unchanged_overweight_or_short_of_silver_and_else_stored()
        {
            EnterLobby(p => p.Silver = 15);
            OpenArmor();
            // Applying an unchanged ship is refused with a message.
            Click(Armor + "Apply");
            Assert.Equal(Str(224), ErrorMessage.Instance.m_MsgText.text);

            // Two adds cost 20 against 15 silver, so a message box refuses the apply.
            Tap(Armor + "BeltFore/Add");
            Tap(Armor + "BeltFore/Add");
            Click(Armor + "Apply");
            Assert.Equal(Str(107), Box);
            Click("MessageBox/Root/Ok");

            // One step back costs 10. Return then applies it: the server stores 101 tenths and
            // displacement 1402, and silver falls from 15 to 5 on screen and in p_data.
            Tap(Armor + "BeltFore/Minus");
            Input.PressKey(KeyCode.Return);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(KeyCode.Return);
            Until(() => ErrorMessage.Instance.m_MsgText.text == Str(223), "the armor-fitted toast");
            Assert.Null(Box);
            Assert.Equal(101, m_Player.Ships[0].Armor[0]);
            Assert.Equal(1402, m_Player.Ships[0].Displacement);
            Until(() => Text(Armor + "Silver") == "5", "the new silver");
            Assert.Equal(5, Wars_Values.p_data.p_moneyN);
            Assert.Equal(101, Wars_Values.p_data.p_ships[0].armor.beltArmorF);
            Assert.Equal("0", Text(Armor + "Cost"));
        }

        [Fact]
        public void A_refusal_from_the_server_shows_its_message_and_keeps_the_armor()
        {
            EnterLobby();
            OpenArmor();
            Tap(Armor + "DeckFore/Minus");
            // Negative silver on the server makes it refuse the change. Its refusal appears in the
            // box, and the stored deck armor stays 60.
            m_Player.Silver = -100;
            Click(Armor + "Apply");
            Until(() => Box == Str(107), "the server's refusal");
            Assert.Equal(60, m_Player.Ships[0].Armor[3]);
        }

        [Fact]
        public void Quick_gold_goes_to_the_store_which_answers_unpaid()
        {
            EnterLobby();
            OpenArmor();
            // Quick gold asks the store for "gold_pack" and reports it unpaid. The battle mode
            // panel's button does the same, making a second request.
            Click(Armor + "FastGold");
            Assert.Equal("gold_pack", Purchaser.Instance.Requests.Last());
            Assert.Equal(Str(2290), Box);
            Click("MessageBox/Root/Ok");
            Click(Armor + "Close");
            Click("UIManager/MainMenuPanel/Battle");
            Click("UIManager/BattleModeSelectPanel/FastGold");
            Assert.Equal(2, Purchaser.Instance.Requests.Count);
            Assert.Equal(Str(2290), Box);
        }

        [Fact]
        public void Battle_modes_show_balances_and_lead_to_the_battle_of_the_table()
        {
            EnterLobby();
            Click("UIManager/MainMenuPanel/Battle");
            // The battle mode panel shows silver. At the seeded level it has no first-win hint.
            Assert.Equal("1000", Text("UIManager/BattleModeSelectPanel/Silver"));
            Assert.Null(Obj("UIManager/BattleModeSelectPanel/FirstReward"));
            Click("UIManager/BattleModeSelectPanel/Return");
            Assert.NotNull(Obj("UIManager/MainMenuPanel"));
            Assert.Null(Obj("UIManager/BattleModeSelectPanel"));

            Click("UIManager/MainMenuPanel/Battle");
            // Mission opens the start panel with its battle name and records the mode in
            // analytics. Pvp selects the fleet battle.
            Click("UIManager/BattleModeSelectPanel/Mission");
            Assert.Equal("Coral Sea Patrol", Text("UIManager/BattleStartPanel/BattleName"));
            Assert.Contains("BattleMode:Mission", GameAnalysticsHandler._ins.Events);
            Click("UIManager/BattleStartPanel/Return");
            Click("UIManager/BattleModeSelectPanel/Pvp");
            Assert.Equal("Fleet Battle", UIManager.ins.GetCompByName<BattleStartPanel>("BattleStartPanel").CurSelectBattleName);
        }

        [Fact]
        public void The_first_win_hint_shows_from_level_7_unless_the_last_win_was_today()
        {
            // At level 7 the first-win hint shows, and a win at the current server time hides it.
            EnterLobby(p => p.Level = 7);
            BattleModeSelectPanel panel = UIManager.ins.GetCompByName<BattleModeSelectPanel>("BattleModeSelectPanel");
            panel.SetVisible(true);
            Assert.NotNull(Obj("UIManager/BattleModeSelectPanel/FirstReward"));

            DateTime now = GamePlayUtility.UnixTimeStampToSpecificDateTime(TimeSystem.Instance.GetServerTime());
            Wars_Values.p_data.lastWinTime = (long)TimeSystem.Instance.GetServerTime();
            panel.SetVisible(true);
            Assert.Null(Obj("UIManager/BattleModeSelectPanel/FirstReward"));

            // The same day of the month, a month earlier, is another day.
            DateTime monthAgo = now.AddMonths(-1);
            // Converts the month-earlier time to Unix seconds, the form lastWinTime holds.
            Wars_Values.p_data.lastWinTime = (long)(monthAgo.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            panel.SetVisible(true);
            Assert.NotNull(Obj("UIManager/BattleModeSelectPanel/FirstReward"));
        }

        [Fact]
        public void Matchmaking_shows_the_waits_enables_cancel_after_the_countdown_and_cancels()
        {
            EnterLobby();
            Click("UIManager/MainMenuPanel/Battle");
            Click("UIManager/BattleModeSelectPanel/Pvp");
            // Starting a PvP match puts the player into matchmaking on the server and shows the
            // wait panel with its predicted time and a 5 s cancel countdown.
            Click("UIManager/BattleStartPanel/Start");
            Until(() => Obj("UIManager/CountDownTimePanel") != null, "the wait panel");
            const string Wait = "UIManager/CountDownTimePanel/";
            Assert.Equal("02:15", Text(Wait + "PredictTime"));
            Assert.Equal("Fleet Battle", Text(Wait + "BattleName"));
            Assert.Equal(Str(102) + "(5)", Text(Wait + "Cancel/Text"));
            Assert.True(Wars_Values.p_data.IsShowingPvpWaitTime);
            Assert.True(m_Player.InMatchmaking);

            // Cancel does nothing while counting down. Two seconds later it reads 3, and after 5 s
            // in all it is enabled.
            Click(Wait + "Cancel");
            Assert.NotNull(Obj(Wait.TrimEnd('/')));
            Engine.RunSeconds(2f, Frame);
            Assert.Equal(Str(102) + "(3)", Text(Wait + "Cancel/Text"));
            // The waited time is built as minutes, Str(609), seconds, Str(610).
            Assert.Equal("0" + Str(609) + "2" + Str(610), Text(Wait + "HasWaitTime"));
            Engine.RunSeconds(3f, Frame);
            Assert.Equal(Str(102), Text(Wait + "Cancel/Text"));

            // An enabled cancel leaves matchmaking on the server, returns to the start panel and
            // restores the menu music.
            Click(Wait + "Cancel");
            Until(() => Obj("UIManager/BattleStartPanel") != null, "the battle panel again");
            Assert.False(m_Player.InMatchmaking);
            Assert.Null(Box);
            Assert.False(Wars_Values.p_data.IsShowingPvpWaitTime);
            Assert.True(AudioController.IsPlaying("Menu_bgm"));
        }

        [Fact]
        public void Only_the_team_leader_may_cancel_and_a_new_leader_gets_the_countdown()
        {
            EnterLobby();
            int me = Wars_Values.p_data.id;
            // The first team member is another player, so the panel opens without a cancel button.
            Wars_Values.p_data.teamInfo = new PlayerData.TeamInfo();
            Wars_Values.p_data.teamInfo.members.Add(new PlayerData.TeamMember { memberID = 0, playerID = me + 1 });
            Wars_Values.p_data.teamInfo.members.Add(new PlayerData.TeamMember { memberID = 1, playerID = me });
            UIManager.ins.SetUIVisible<CountDownTimePanel>("CountDownTimePanel", true);
            Assert.Null(Obj("UIManager/CountDownTimePanel/Cancel"));

            // Once the player becomes leader, the cancel countdown starts from 5.
            EventClass.OnChangeTeamLeader(me);
            Assert.Equal(Str(102) + "(5)", Text("UIManager/CountDownTimePanel/Cancel/Text"));
            Engine.RunSeconds(1f, Frame);
            Assert.Equal(Str(102) + "(4)", Text("UIManager/CountDownTimePanel/Cancel/Text"));
        }

        [Fact]
        public void Showing_the_wait_panel_twice_keeps_one_countdown_and_its_timers_can_be_stopped()
        {
            EnterLobby();
            CountDownTimePanel panel = UIManager.ins.GetCompByName<CountDownTimePanel>("CountDownTimePanel");
            UIManager.ins.SetUIVisible<BattleStartPanel>("BattleStartPanel", true);
            UIManager.ins.GetCompByName<BattleStartPanel>("BattleStartPanel").SetWhichBattle(BattleMode.PVP);
            // Showing the panel twice and then calling Show still runs one countdown, which reads
            // 3 after 2 s.
            panel.SetVisible(true);
            panel.SetVisible(true);
            panel.Show(60, 1);
            Engine.RunSeconds(2f, Frame);
            Assert.Equal(Str(102) + "(3)", panel.m_CancelText.text);

            // CanelInvokeUpdateShow stops both the waited-time and cancel timers, so neither text
            // changes over the next 2 s.
            panel.CanelInvokeUpdateShow();
            string waited = panel.m_HasWaitTimeText.text;
            Engine.RunSeconds(2f, Frame);
            Assert.Equal(waited, panel.m_HasWaitTimeText.text);
            Assert.Equal(Str(102) + "(3)", panel.m_CancelText.text);
        }

        [Fact]
        public void Gained_goods_from_the_server_fill_the_popup_merged_with_arrows_and_close()
        {
            EnterLobby();
            Engine.RunFrame(Frame);
            List<GoodsInfo> goods = new List<GoodsInfo>
            {
                new GoodsInfo { goodsType = (int)GoodsType.ITEM, goodsID = 5, goodsNum = 2 },
                new GoodsInfo { goodsType = (int)GoodsType.ITEM, goodsID = 5, goodsNum = 3 },
                new GoodsInfo { goodsType = (int)GoodsType.OFFICER, goodsID = 7, goodsNum = 1 },
                new GoodsInfo { goodsType = (int)GoodsType.NORMAL_MONEY, goodsNum = 100 },
                new GoodsInfo { goodsType = (int)GoodsType.NORMAL_MONEY, goodsNum = 50 },
                new GoodsInfo { goodsType = (int)GoodsType.GOLD_MONEY, goodsNum = 10 },
                new GoodsInfo { goodsType = (int)GoodsType.FUEL, goodsNum = 4 },
                new GoodsInfo { goodsType = (int)GoodsType.MEDAL, goodsNum = 1 },
                new GoodsInfo { goodsType = (int)GoodsType.None, goodsNum = 9 },
            };
            // Silver rises from 1000 by 100 and 50 to 1150 on the server.
            Assert.True(m_Server.GiveGoods(m_Player.PlayerID, goods));
            Until(() => Obj("UIManager/GetItemTipsPanel/Body") != null, "the popup");
            Assert.Equal(1150, m_Player.Silver);
            AttachmentIcon[] icons = Obj("UIManager/GetItemTipsPanel/Body/Content").GetComponentsInChildren<AttachmentIcon>();
            // Icons without a name are dropped. The six left include one item entry of 2 + 3 = 5
            // and one silver entry of 150.
            Dictionary<string, string> shown = icons.Where(i => i.m_NameText.text.Length > 0).ToDictionary(i => i.m_NameText.text, i => i.m_NumText.text);
            Assert.Equal("5", shown["ITEM 5"]);
            Assert.Equal("150", shown["NORMAL_MONEY"]);
            Assert.Equal(6, shown.Count);
            Assert.Equal(Str(2235), Text("UIManager/GetItemTipsPanel/Body/Title"));
            // At the start only the right arrow shows. Mid-scroll shows the left arrow, and at the
            // end the right arrow hides.
            Assert.Null(Obj("UIManager/GetItemTipsPanel/Body/Left"));
            Assert.NotNull(Obj("UIManager/GetItemTipsPanel/Body/Right"));

            Scrollbar bar = Obj("UIManager/GetItemTipsPanel/Body/Scrollbar").GetComponent<Scrollbar>();
            bar.value = 0.5f;
            Assert.NotNull(Obj("UIManager/GetItemTipsPanel/Body/Left"));
            bar.value = 1f;
            Assert.Null(Obj("UIManager/GetItemTipsPanel/Body/Right"));

            Click("UIManager/GetItemTipsPanel/Body/Close");
            Assert.Null(Obj("UIManager/GetItemTipsPanel/Body"));
        }
    }
}
