/*
 * Runs the battle flow end to end against the server: matchmaking into the battle scene, speed and
 * rudder orders sailing the ship, leaving the queue before a battle forms, map markers, and
 * turning at zero and negative speed. Each test drives input and runs frames, and waits with Until
 * wherever an answer must come back over the network.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleSceneTests : BattleSceneTest
    {
        [Fact]
        public void Matchmaking_forms_the_battle_and_loads_its_scene_with_every_ship()
        {
            // The battle that forms holds five enemies and five ships on the player's team, and
            // the player's ship carries two naval guns.
            EnterBattle();
            Assert.Equal("BattleMap01", ChangeScenePanel.GetNowSceneName());
            Assert.Same(Player, NFLSceneManager.observer);
            Assert.Equal(m_Player.Name, Player.name);
            Assert.False(m_Player.InMatchmaking);
            Assert.Equal(5, TargetingSystem.GetEnemyPlayerTargetList().Count);
            Assert.Equal(5, TargetingSystem.GetPlayerTeamTargetList(Player.playerTeam).Count);
            Assert.Equal(2, Player.GetComponentsInChildren<Wars_NavalGun>().Length);
        }
    
        [Fact]
        public void Speed_and_rudder_orders_go_to_the_server_and_back_and_the_ship_sails_by_them()
        {
            EnterBattle();
            Vector3 start = Player.transform.position;
            // At full speed ahead the ship moves along +z and its yaw stays 0.
            Until(() => Player.trueSpeed >= Player.shipData.maxSpeed, "full speed ahead");
            Assert.Equal(1f, Player.objectSpeed);
            Assert.True(Player.transform.position.z > start.z + 1f);
            Assert.Equal(0f, Player.transform.eulerAngles.y, 3);

            // Two starboard rudder presses set turnAngle to 1; the yaw then grows and the ship
            // drifts toward +x.
            Key(KeyCode.E);
            Key(KeyCode.E);
            Assert.Equal(1f, Player.turnAngle);
            Until(() => Player.transform.eulerAngles.y > 10f, "the turn to starboard");
            Assert.True(Player.transform.position.x > start.x);
        }

        [Fact]
        public void A_player_who_left_the_queue_before_the_battle_formed_stays_in_the_lobby()
        {
            StartMatchmaking(2);
            Until(() => Obj("UIManager/CountDownTimePanel") != null, "the wait panel");
            Engine.RunSeconds(5f, Frame);
            Click("UIManager/CountDownTimePanel/Cancel");
            Until(() => Obj("UIManager/BattleStartPanel") != null, "the battle panel again");
            // Real time is spent here, sleeping between frames, so a battle start that arrived
            // late would already have changed the scene before it is checked.
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 2.5)
            {
                Engine.RunFrame(Frame);
                Thread.Sleep(5);
            }
            Assert.Equal("Menu", ChangeScenePanel.GetNowSceneName());
            Assert.Null(m_Player.Battle);

            // Starting again still forms a battle.
            Click("UIManager/BattleStartPanel/Start");
            Until(() => Player != null, "the battle after starting again");
        }

        [Fact]
        public void The_open_map_shows_every_ship_with_a_marker_that_follows_it()
        {
            EnterBattle();
            Click("UIManager/MapBtn");
            // There are ten markers, one per ship. The player's marker sits at the map camera's
            // screen point with z set to 0, and sailing north moves it up.
            MiniPromptSelfCtrl[] markers = Obj("UIManager/MinimapPanel").GetComponentsInChildren<MiniPromptSelfCtrl>();
            Assert.Equal(10, markers.Length);
            Transform mine = markers.Single(m => m.name == Player.name).transform;
            Vector3 before = mine.position;
            Run(2f);
            Vector3 onMap = Obj("MapCamera").GetComponent<UnityEngine.Camera>().WorldToScreenPoint(Player.transform.position);
            Assert.Equal(new Vector3(onMap.x, onMap.y, 0f), mine.position);
            Assert.True(mine.position.y > before.y);
        }

        [Fact]
        public void A_stopped_ship_does_not_turn_and_one_going_astern_turns_the_other_way()
        {
            EnterBattle();
            // Holding S for 1.25 s brings the ordered speed to 0. With the ship stopped, full
            // rudder leaves the heading unchanged.
            HoldKey(KeyCode.S, 1.25f);
            Assert.Equal(0f, Player.objectSpeed, 2);
            Until(() => Mathf.Abs(Player.trueSpeed) < 0.1f, "the ship to stop");
            Key(KeyCode.E);
            Key(KeyCode.E);
            float heading = Player.transform.eulerAngles.y;
            Run(1f);
            Assert.Equal(heading, Player.transform.eulerAngles.y, 1);

            // Going astern with the same rudder turns the bow the other way: the yaw falls below 0
            // and wraps around to above 180.
            HoldKey(KeyCode.S, 2f);
            Until(() => Player.trueSpeed < -2f, "the ship going astern");
            Assert.True(Player.transform.eulerAngles.y > 180f);
        }
}
}
