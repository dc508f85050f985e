using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleSceneTests : BattleSceneTest
    {
        [Fact]
        public void Matchmaking_forms_the_battle_and_loads_its_scene_with_every_ship()
        {
            EnterBattle();
            Assert.Equal("BattleMap01", ChangeScenePanel.GetNowSceneName());
            Assert.Same(Player, NFLSceneManager.observer);
            Assert.Equal(m_Player.Name, Player.name);
            Assert.False(m_Player.InMatchmaking);
            Assert.Equal(5, TargetingSystem.GetEnimyPlayerTargetList().Count);
            Assert.Equal(5, TargetingSystem.GetPlayerTeamTargetList(Player.playerTeam).Count);
            Assert.Equal(2, Player.GetComponentsInChildren<Wars_NavalGun>().Length);
        }
    
        [Fact]
        public void Speed_and_rudder_orders_go_to_the_server_and_back_and_the_ship_sails_by_them()
        {
            EnterBattle();
            Vector3 start = Player.transform.position;
            Until(() => Player.trueSpeed >= Player.shipData.maxSpeed, "full speed ahead");
            Assert.Equal(1f, Player.objectSpeed);
            Assert.True(Player.transform.position.z > start.z + 1f);
            Assert.Equal(0f, Player.transform.eulerAngles.y, 3);

            Key(KeyCode.E);
            Key(KeyCode.E);
            Assert.Equal(1f, Player.turnAngle);
            Until(() => Player.transform.eulerAngles.y > 10f, "the turn to starboard");
            Assert.True(Player.transform.position.x > start.x);
        }
}
}
