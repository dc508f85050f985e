/*
 * Drives a battle scene through the in-test game server to check the in-battle scoreboard, how a
 * battle ends, and what the result screen and the lobby show afterwards. Each test calls Enter to
 * start the battle and keep its BattleState. Tests then report hits to the server handlers with
 * Hit, which is true when ShipHit returns null. SinkEnemies sinks every enemy from seat 0 and
 * waits for the result panel, so all result tests share the same rewards, rows and officer gains.
 * Assertions read UI objects by hierarchy path under the two panel prefixes.
 */
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scoreboard during the battle, the battle's end and the result screen.</summary>
    public class ResultTests : BattleSceneTest
    {
        private const string Board = "UIManager/BattleStatisticsPanel";
        /// <summary>
        /// Result ends with a slash so child names are appended directly, while Board has none and
        /// its children are joined with an explicit "/".
        /// </summary>
        private const string Result = "UIManager/BattleResultPanel/";

        /// <summary>
        /// Kept so a test can still read the battle after m_Player.Battle is cleared, which the
        /// lobby test shows happens once the battle is settled.
        /// </summary>
        private BattleState m_Battle;

        /// <summary>
        /// setUp goes to EnterBattle so a test can change the PlayerState before the battle starts,
        /// as the caps test does with the medal and officer values.
        /// </summary>
        private void Enter(System.Action<PlayerState> setUp = null)
        {
            EnterBattle(setUp);
            m_Battle = m_Player.Battle;
        }

        private bool Hit(int fromSeat, int toSeat, bool sink)
        {
            // Every hit uses the Normal hit type, and sink decides whether the target goes down. A
            // non-null result from ShipHit is a refusal, as the last test sees for a hit after the
            // battle is over.
            return m_Server.Handlers.ShipHit(m_Server, m_Player.PlayerID, fromSeat, toSeat, (int)KillMessageSlot.HitType.Normal, sink) == null;
        }

        /// <summary>The player's ship sinks every enemy; the result screen shows.</summary>
        private void SinkEnemies()
        {
            // Seat 0 is the player's ship and the odd seats 1 to 9 hold the enemy team, so sinking
            // these five ends the battle.
            foreach (int seat in new[] { 1, 3, 5, 7, 9 })
            {
                Assert.True(Hit(0, seat, true));
            }
            // Waits for the panel to exist, then runs one more frame before the tests read its
            // rows and tiles.
            Until(() => Obj("UIManager/BattleResultPanel") != null, "the result");
            Engine.RunFrame(Frame);
        }

        private static Transform Row(Transform grid, int i)
        {
            return grid.GetChild(i);
        }

        private static void LongPress(string path)
        {
            // Holds the pointer a tenth of a second past the long-press threshold so the long
            // press fires. The pointer stays down until the test releases it with PointerUp.
            Engine.PointerDown(Obj(path));
            Run(UGUIListener.LongPressSeconds + 0.1f);
        }

        [Fact]
        public void Scoreboard_opens_by_click_with_both_teams_their_sinkings_the_win_conditions_and_capture_points_and_closes()
        {
            Enter();
            Assert.True(Hit(0, 1, true));
            // Waits for the sinking to reach the client's combat data, or the scoreboard would
            // still show 0 kills.
            Until(() => Wars_Values.CombatData.psInfoList[0].battleData.shipSunk == 1, "the sinking");

            Click("UIManager/Statistics");
            BattleStatisticsPanel board = Obj(Board).GetComponent<BattleStatisticsPanel>();
            // Five rows for ten ships: each row has one ally on the left and one enemy on the
            // right, from Ship 2 in row 0 to Ship 10 in row 4.
            Assert.Equal(5, board.m_GridTrans.childCount);
            BattleStatisticsItem first = Row(board.m_GridTrans, 0).GetComponent<BattleStatisticsItem>();
            Assert.Equal(m_Player.Name, first.m_LeftPlayerName.text);
            Assert.Equal("1", first.m_LeftKill.text);
            Assert.Equal("Destroyer", first.m_LeftShipName.text);
            Assert.Equal("ShipType_Destroyer", first.m_LeftShipIcon.sprite.name);
            Assert.Equal("Ship 2", first.m_RightPlayerName.text);
            Assert.Equal("Ship 10", Row(board.m_GridTrans, 4).GetComponent<BattleStatisticsItem>().m_RightPlayerName.text);
            // Both win conditions come from the string table, and the second has 10 put in by
            // StringReplaceDigit.
            Assert.Equal(Str(2301), Text(Board + "/Condition0/Text"));
            Assert.Equal(GamePlayUtility.StringReplaceDigit(2302, "10"), Text(Board + "/Condition1/Text"));
            // This map has no capture points yet, so no details panel is built.
            Assert.Null(Obj(Board + "/PointsDetail"));

            Click(Board + "/Close");
            Assert.Null(Obj(Board));

            // Opened again the list is rebuilt, and a map with capture points shows their details.
            Wars_SceneManage._ins.capturePointInfoList.Add(new GameObject("Point").transform);
            Click("UIManager/Statistics");
            // Still five rows after reopening, so the grid is rebuilt and not appended to.
            Assert.Equal(5, board.m_GridTrans.childCount);
            Assert.NotNull(Obj(Board + "/PointsDetail"));
        }

        [Fact]
        public void Tab_toggles_the_scoreboard_and_the_cursor_lock_on_PC_but_not_while_chat_is_open()
        {
            Enter();
            Key(KeyCode.Tab);
            Assert.NotNull(Obj(Board));
            // Opening the board with Tab frees the cursor, and closing it locks the cursor again.
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Key(KeyCode.Tab);
            Assert.Null(Obj(Board));
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

            // While the chat panel is active, Tab is ignored and the board stays closed.
            UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.SetActive(true);
            Key(KeyCode.Tab);
            Assert.Null(Obj(Board));
        }

        [Fact]
        public void Sinking_every_enemy_ends_the_battle_and_each_result_row_shows_both_sides()
        {
            Enter();
            SinkEnemies();
            // String 2303 is the title for this outcome; the time-up test expects 2304 instead.
            Assert.Equal(Str(2303), Text(Result + "Title"));
            string row = Result + "Members/Row0/";
            Assert.NotNull(Obj(row + "Mine"));
            Assert.Equal(m_Player.Name, Text(row + "Left/Name"));
            Assert.Equal("Destroyer", Text(row + "Left/Ship"));
            Assert.Equal("ShipType_Destroyer", Sprite(row + "Left/ShipType"));
            // Five counted hits at 1000 each, the amount the time-up test shows for a single hit.
            Assert.Equal("5000", Text(row + "Left/Damage"));
            // Sunk over deaths: five enemies sunk and none lost, while the enemy in row 0 shows
            // 0/1.
            Assert.Equal("5/0", Text(row + "Left/SunkDeaths"));
            Assert.Equal("10.0", Text(row + "Left/Grade"));
            Assert.Equal("MVP", Sprite(row + "Left/Mvp"));
            Assert.Equal("Place_1st", Sprite(row + "Left/PlaceIcon"));
            Assert.Equal("0/1", Text(row + "Right/SunkDeaths"));
            Assert.Equal("MVP_Defeated", Sprite(row + "Right/Mvp"));
            // Row 3 shows its place as the number 4 and has no place icon or MVP badge.
            Assert.Null(Obj(Result + "Members/Row3/Left/PlaceIcon"));
            Assert.Equal("4", Text(Result + "Members/Row3/Left/Place"));
            Assert.Null(Obj(Result + "Members/Row3/Left/Mvp"));
            // The Mine marker appears only on the player's own row.
            Assert.Null(Obj(Result + "Members/Row1/Mine"));

            // Calling Show directly with these arguments removes the Right side of row 4 and keeps
            // Left.
            Obj(Result + "Members/Row4").GetComponent<ResultMemberItem>().Show(false, null, false, 4);
            Assert.Null(Obj(Result + "Members/Row4/Right"));
            Assert.NotNull(Obj(Result + "Members/Row4/Left"));
        }

        [Fact]
        public void Reward_tiles_show_exp_silver_medal_item_and_officer_and_a_long_press_shows_an_item_or_officer()
        {
            Enter();
            SinkEnemies();
            // Tiles in order: exp 660, silver 1400, medal 1, item count 5, then the officer tile.
            Assert.Equal("660", Text(Result + "Rewards/Reward0/Amount/Value"));
            Assert.Equal("1400", Text(Result + "Rewards/Reward1/Amount/Value"));
            Assert.Equal("1", Text(Result + "Rewards/Reward2/Amount/Value"));
            Assert.Equal("5", Text(Result + "Rewards/Reward3/Amount/Value"));
            // The officer tile has no amount and shows a star frame with one bright star.
            Assert.Null(Obj(Result + "Rewards/Reward4/Amount"));
            Assert.Equal("Frame_Star", Sprite(Result + "Rewards/Reward4/Frame"));
            Assert.Equal("Star_Bright", Sprite(Result + "Rewards/Reward4/Stars/Star0"));
            Assert.Null(Obj(Result + "Rewards/Reward4/Stars/Star1"));

            // Holding an item tile opens the tip panel, and releasing the pointer closes it.
            LongPress(Result + "Rewards/Reward3/Frame");
            Assert.Equal("Level-break manual", Text("UIManager/TipPanel/Name"));
            Engine.PointerUp(Obj(Result + "Rewards/Reward3/Frame"));
            Assert.Null(Obj("UIManager/TipPanel"));

            // Holding the officer tile opens OfficerPic inside the result panel instead of the tip
            // panel.
            LongPress(Result + "Rewards/Reward4/Frame");
            Assert.Equal("Trainee 1900", Text(Result + "OfficerPic/Name"));
            Engine.PointerUp(Obj(Result + "Rewards/Reward4/Frame"));
            Assert.Null(Obj(Result + "OfficerPic"));

            // Money and exp tiles have no info to show.
            LongPress(Result + "Rewards/Reward1/Frame");
            Assert.Null(Obj("UIManager/TipPanel"));
            Assert.Null(Obj(Result + "OfficerPic"));
        }

        [Fact]
        public void Officer_result_shows_level_exp_and_skillful_after_the_battle_and_an_unknown_officer_changes_nothing()
        {
            Enter();
            SinkEnemies();
            // The gunner on the ship: level 5 with 120 exp gains 660 and passes level 5.
            string officer = Result + "Officers/Officer0/";
            // 120 + 660 = 780 exp; 500 of it passes level 5, leaving 280 of the 600 needed at
            // level 6.
            Assert.Equal("Lv.6", Text(officer + "Level"));
            Assert.Equal("280/600", Text(officer + "Exp"));
            // The bar shows the same ratio, about 0.467, compared to three decimal places.
            Assert.Equal(280f / 600f, Obj(officer + "ExpBar").GetComponent<Image>().fillAmount, 3);
            Assert.Equal("36/100", Text(officer + "Skillful"));

            // Show with the unknown dataID 999 leaves the item at Lv.6 and logs an error that
            // names the ID.
            Obj(Result + "Officers/Officer0").GetComponent<ResultOfficerItem>().Show(new MsgClass.OfficerSettleInfo { dataID = 999, level = 3 }, 0);
            Assert.Equal("Lv.6", Text(officer + "Level"));
            Assert.Contains(Debug.Messages, m => m.Key == LogType.Error && m.Value.Contains("ID: 999"));
        }

        [Fact]
        public void At_the_caps_the_medal_tile_and_the_officer_show_MAX()
        {
            // Starts the player at 10 medals and the dock-0 officer at level 9 with 800 exp.
            Enter(p =>
            {
                p.Medal = 10;
                p.Officers.First(o => o.dock == 0).level = 9;
                p.Officers.First(o => o.dock == 0).exp = 800;
            });
            SinkEnemies();
            // The medal tile shows "MAX" and the officer's exp shows "Max"; the two strings differ
            // in case.
            Assert.Equal("MAX", Text(Result + "Rewards/Reward2/Amount/Value"));
            Assert.Equal("Lv.10", Text(Result + "Officers/Officer0/Level"));
            Assert.Equal("Max", Text(Result + "Officers/Officer0/Exp"));
            // The medal count stays at 10 after the win.
            Assert.Equal(10, m_Player.Medal);
        }

        [Fact]
        public void Closing_the_result_returns_to_the_lobby_with_the_rewards_applied()
        {
            Enter();
            SinkEnemies();
            Click(Result + "Close");
            // Closing waits for the main menu, then checks that the scene name and the background
            // music are the lobby's.
            Until(() => Obj("UIManager/MainMenuPanel") != null, "the lobby");
            Assert.Equal("Menu", ChangeScenePanel.GetNowSceneName());
            Assert.True(AudioController.IsPlaying("Menu_bgm"));
            PlayerData p = Wars_Values.p_data;
            // The client's money matches the server player's Silver checked below, after the 1400
            // silver reward.
            Assert.Equal(2400, p.p_moneyN);
            Assert.Equal(1, p.p_Medal);
            // The sink drop item count is 8 after the reward tile of 5.
            Assert.Equal(8, p.GetItemCount(GameRequestHandlers.SinkDropItemID));
            // The MVP officer arrives with server ID 5.
            Assert.Contains(p.OfficerDic.Values, o => o.ID == GameRequestHandlers.MvpOfficerID && o.ServerID == 5);
            // Officer 4 is at level 6, matching the Lv.6 on the result screen.
            Assert.Equal(6, p.OfficerDic[4].Lv);
            Assert.Equal(2400, m_Player.Silver);
            Assert.Null(m_Player.Battle);
        }

        [Fact]
        public void When_time_is_up_the_team_that_dealt_more_damage_wins()
        {
            // A two-second battle so time runs out during the Until wait below.
            m_Server.Handlers.BattleSeconds = 2;
            Enter();
            // Only enemy seat 1 hits the player, without sinking, so the enemy team leads 1000 to
            // 0 on damage when time runs out.
            Assert.True(Hit(1, 0, false));
            Until(() => Obj("UIManager/BattleResultPanel") != null, "the time-up result");
            Engine.RunFrame(Frame);
            Assert.Equal(Str(2304), Text(Result + "Title"));
            // The losing side still gets 30 exp and 100 silver but no medal.
            Assert.Equal("30", Text(Result + "Rewards/Reward0/Amount/Value"));
            Assert.Equal("100", Text(Result + "Rewards/Reward1/Amount/Value"));
            Assert.Equal("0", Text(Result + "Rewards/Reward2/Amount/Value"));
            Assert.Equal("0/0", Text(Result + "Members/Row0/Left/SunkDeaths"));
            Assert.Equal("1000", Text(Result + "Members/Row0/Right/Damage"));
        }

        [Fact]
        public void Hits_count_for_the_shooter_only_against_the_other_team_and_a_team_must_be_sunk_at_once()
        {
            // Sunk ships return after half a second, which the 600 ms sleep below outlasts.
            m_Server.Handlers.ReviveSeconds = 0.5;
            Enter();
            var ships = m_Battle.Info.psInfoList;
            // Seat 2 is on the player's team, so the hit adds no damage.
            Assert.True(Hit(0, 2, false));
            Assert.Equal(0, ships[0].battleData.damageToken);
            Assert.True(Hit(0, 1, true));
            // A hit on an enemy counts HitDamage for the shooter, and the sinking updates both the
            // shooter and the target.
            Assert.Equal(GameRequestHandlers.HitDamage, ships[0].battleData.damageToken);
            Assert.Equal(1, ships[0].battleData.shipSunk);
            Assert.Equal(1, ships[1].battleData.beSunked);
            // One sinking gives the shooter a grade of 2.5.
            Assert.Equal(2.5f, ships[0].battleData.battleGrade);

            // Seat 1 is back at sea before the last enemy sinks: the battle goes on until it sinks again.
            System.Threading.Thread.Sleep(600);
            // Four more sinkings leave seat 1 as the only enemy afloat.
            foreach (int seat in new[] { 3, 5, 7, 9 })
            {
                Assert.True(Hit(0, seat, true));
            }
            Assert.False(m_Battle.IsOver);
            Assert.True(Hit(0, 1, true));
            Assert.True(m_Battle.IsOver);
            // Once the battle is over, ShipHit refuses further hits with a non-null result.
            Assert.False(Hit(2, 3, false));
        }
    }
}
