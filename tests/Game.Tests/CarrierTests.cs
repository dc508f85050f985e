/*
 * Drives a carrier's plane squads in battle: launching from the hangars, take-off, attacks on
 * ships and on points, landing, deck checks, damage, squads owned by another client, air combat,
 * and the ships' level of detail. Each test enters through EnterWithCarrier, reaches a squad
 * through Squad or places one in the air with Airborne, then clicks the panels or calls the squad
 * and runs frames. RunUntil gives long flights a budget in game time, while Until waits for
 * replies from the server. Hangar counts, runway flags and squad move types are the shared state
 * the assertions follow.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using MoveType = NFL_PlaneSquad.MoveType;

namespace Game.Tests
{
    /// <summary>The player takes the carrier of dock 1 into the example's battle and commands its squads.</summary>
    public class CarrierTests : BattleSceneTest
    {
        private void EnterWithCarrier()
        {
            // Dock 1 selects the carrier. The preparing time is set to 0 after entering, so squads
            // reach take-off without delay.
            EnterBattle(p => p.DockSelected = 1);
            m_Server.Handlers.PlanePrepareSeconds = 0;
        }

        private static NFL_PlaneSquad Squad(int i)
        {
            return Player.FlyingSquads[i];
        }

        /// <summary>Runs frames (the network given real time now and then) until the condition holds,
        /// within the seconds of game time.</summary>
        private static void RunUntil(Func<bool> condition, float seconds, string what)
        {
            // The budget counts frames times Frame, so it is game time, not wall time. Every 20th
            // frame, starting with the first, sleeps 1 ms so the network can deliver replies.
            for (int frame = 0; !condition(); frame++)
            {
                Assert.True(frame * Frame < seconds, "timed out waiting for " + what);
                Engine.RunFrame(Frame);
                if (frame % 20 == 0)
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>A squad of the slot's planes put in the air at a point, as a client joining the
        /// battle finds it (the server's state and its position), with a full load.</summary>
        private static NFL_PlaneSquad Airborne(int sqID, int slot, int planes, Vector3 at)
        {
            NFL_PlaneSquad squad = Squad(sqID);
            squad.SetSyncPositionInfo(at, 0f);
            // The first hangar entry takes up to 2 planes and the second takes the rest, so 4
            // planes give 2 and 2. With 2 or fewer planes only the first entry is passed, which
            // keeps out a count of zero or less.
            NFL_PlaneSquad.SquadPlaneValue[] hangars = { new NFL_PlaneSquad.SquadPlaneValue(0, 0, Math.Min(2, planes)), new NFL_PlaneSquad.SquadPlaneValue(0, 1, planes - 2) };
            squad.SquadInfo = new NFL_PlaneSquad.SquadInfoValue(sqID, 2, slot, planes, slot, planes, false, int.MaxValue, 0, planes > 2 ? hangars : hangars.Take(1).ToArray());
            // Squad HP is the slot's per-plane maximum times the plane count; with 4 planes that
            // is four full planes.
            squad.SquadInfo.HP = planes * Player.CarriedPlaneData[slot].PlaneMaxHP;
            squad.SetSquadStatus(false);
            return squad;
        }

        [Fact]
        public void A_squad_launches_from_the_carrier_bombs_an_enemy_ship_and_lands_again()
        {
            EnterWithCarrier();
            // Dock 1 is carrier 201, with its second hangar full.
            Assert.Equal(201, Player.shipData.ID);
            Assert.Equal("2/2", Text("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar1/Count"));
            NFL_PlaneSquad squad = Squad(0);

            // Launching takes 4 planes from slot 0 and spreads them 2 and 2 over the hangars, with
            // one weapon each.
            Click("UIManager/LaunchPanel/Launch");
            Until(() => squad.m_CurrentMoveType == MoveType.WaitForTakeOff, "the squad preparing");
            Assert.Equal(4, Player.RemainPlaneCount[0]);
            Assert.Equal(new[] { 2, 2 }, Player.HangerDistribution);
            Assert.Equal(4, squad.RemainWeapons);
            RunUntil(() => squad.CheckReadyToTakeoff(), 5, "the squad ready");
            // Game-time limits of 5 s and 30 s apply to readiness and to every plane reaching its
            // waiting slot. After 1.5 s more, the fourth plane's propeller rests at angle 0 with
            // its blur shown.
            RunUntil(() => squad.m_allplanes.All(p => p.Plane.m_currentStage == NFL_PlaneAnimation.PlaneStage.Prepare), 30, "the planes at their waiting slots");
            Run(1.5f);
            NFL_PlaneSetup model = squad.m_allplanes[3].Plane.PlaneElement;
            Assert.Equal(0f, model.AnimatedParts[0].AnimatedPart.transform.localEulerAngles.z, 2);
            Assert.True(model.PropellorBlur.gameObject.activeSelf);

            // Take-off empties both hangars and leaves no further squad to launch (-1).
            Click("UIManager/LaunchPanel/Takeoff");
            RunUntil(() => squad.m_CurrentMoveType == MoveType.EscortTarget, 60, "every plane off the deck");
            Assert.True(squad.m_allplanes.All(p => p.Plane.CheckInTheAirStage()));
            Assert.Equal(new[] { 0, 0 }, Player.HangerDistribution);
            Assert.Equal(-1, Player.GetNextTakeoffSquadID(0));

            // The attack picks a ship of the other team. One bomb per plane hits, so its HP falls
            // by 4 × BombDamage and the squad has no weapons left.
            Click("UIManager/LaunchPanel/Attack");
            Wars_ShipLocalValue enemy = squad.EnemyShip;
            Assert.NotEqual(Player.playerTeam, enemy.playerTeam);
            RunUntil(() => squad.m_CurrentMoveType == MoveType.ReturningToBase, 200, "the bombs away");
            Until(() => enemy.HP >= 0, "the damage report");
            Assert.Equal(GameServerStandIn.GameRequestHandlers.ShipStartHP - 4 * GameServerStandIn.GameRequestHandlers.BombDamage, enemy.HP);
            Assert.Equal(0, squad.RemainWeapons);
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<NFL_bullet>().Count(b => b.hitID > 0));

            // A landing the server refuses (no such runway) lets the squad ask again.
            squad._cmdSend = true;
            // _cmdSend is set by hand so that its clearing proves the refusal reached the squad.
            NFLSceneManager.RequestPlaneSquadLanding(Player.seatID, 0, 5);
            Until(() => !squad._cmdSend, "the refusal");

            // A granted landing flags runway 0, and one frame later the hangar animation is
            // working.
            RunUntil(() => Player.RunwayLanding[0], 200, "the landing granted");
            Engine.RunFrame(Frame);
            Assert.Equal(NFL_HangerAnimation.CarrierStage.Working, Player.HangerAnimationManager.CurrentStage);
            RunUntil(() => squad.m_CurrentMoveType == MoveType.FinishLanding, 200, "the squad landed");
            // Landing returns the 4 planes (4 + 4 = 8), clears the runway flag and the plane list,
            // and parks every plane model at y -1000.
            Assert.Equal(8, Player.RemainPlaneCount[0]);
            Assert.False(Player.RunwayLanding[0]);
            Assert.Null(squad.m_allplanes);
            Assert.True(UnityEngine.Object.FindObjectsOfType<NFL_PlaneAnimation>().All(p => p.transform.position.y == -1000f));
        }

        [Fact]
        public void The_deck_check_refuses_what_the_deck_cannot_take_and_the_deck_panel_counts_per_hangar()
        {
            EnterWithCarrier();
            // Zero accepts a request; each refusal gives its own code, depending on the hangar and
            // count pairs passed.
            Assert.Equal(3, Squad(0).CheckDeckAvailable(0, 0, 0, 0, false));
            Assert.Equal(4, Squad(0).CheckDeckAvailable(0, 5, 0, 5, false));
            Assert.Equal(6, Squad(0).CheckDeckAvailable(0, 4, 0, 17, false));
            Assert.Equal(4, Squad(0).CheckDeckAvailableCount(1));

            // The plane-count callback refreshes the per-hangar text.
            EventClass.OnPlaneCountCallback(2, 3);
            Assert.Equal("2/2", Text("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar0/Count"));
            Assert.Equal("1/2", Text("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar1/Count"));

            // A landing takes hangar 0: it shows as landing, hangar 1 keeps its count.
            Player.SetRunwayLanding(0);
            Assert.NotNull(Obj("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar0/Landing"));
            Assert.Null(Obj("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar1/Landing"));
            Assert.Equal("2/2", Text("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar1/Count"));
            Player.SquadFinishedLanding(0);
            Assert.Null(Obj("UIManager/CarrierDeckUIPlacer/CarrierDeckUI(Clone)/Hangar0/Landing"));

            // An accepted request starts preparing. Once it has, the same squad asking again gets
            // 1, another squad gets 7, and the count check for hangar 0 gives 0.
            Assert.Equal(0, Squad(0).CheckDeckAvailable(1, 3, 1, 3, false));
            Until(() => Squad(0).m_CurrentMoveType == MoveType.WaitForTakeOff, "the squad preparing");
            Assert.Equal(1, Squad(0).CheckDeckAvailable(1, 1, 1, 1, false));
            Assert.Equal(7, Squad(1).CheckDeckAvailable(0, 1, 0, 1, false));
            Assert.Equal(0, Squad(1).CheckDeckAvailableCount(0));
        }

        [Fact]
        public void A_release_fires_the_weapons_it_names_and_losses_drop_the_last_planes_first()
        {
            EnterWithCarrier();
            // Four planes are placed 300 ahead and 60 up, circling with a full load.
            NFL_PlaneSquad squad = Airborne(0, 0, 4, Player.transform.position + new Vector3(0f, 60f, 300f));
            Assert.Equal(MoveType.Circling, squad.m_CurrentMoveType);
            Assert.Equal(4, squad.RemainPlanes);

            // A release tagged with hitID 9 drops one weapon, the one of plane index 0, leaving 3
            // of 4; within 5 s it has stopped flying.
            squad.SquadAttackWithWeapon(squad.transform.position, 0f, 9, 1, 0);
            NFL_bullet[] dropped = UnityEngine.Object.FindObjectsOfType<NFL_bullet>().Where(b => b.hitID == 9).ToArray();
            Assert.Equal(new[] { 0 }, dropped.Select(b => b.countIndex));
            Assert.Equal(3, squad.RemainWeapons);
            Run(5f);
            Assert.True(dropped.All(b => !b.IsFlying));

            // Cutting HP to 150 with 2 planes left leaves two weapons, and planes 2 and 3, the
            // last two, are the ones marked as lost. HP 0 then eliminates the squad.
            Assert.Equal(2, squad.SquadChangeHP(150, 2));
            Assert.Equal(2, squad.RemainWeapons);
            Assert.Equal(new[] { false, false, true, true }, squad.m_allplanes.Select(p => p.Plane.DropPlane(false) == false));
            Assert.Equal(MoveType.Circling, squad.m_CurrentMoveType);
            squad.SquadChangeHP(0, 0);
            Assert.Equal(MoveType.Elimated, squad.m_CurrentMoveType);
        }

        [Fact]
        public void An_attack_at_a_point_is_flown_there_and_released_at_drop_height_the_chosen_way()
        {
            EnterWithCarrier();
            NFL_PlaneSquad torpedoes = Squad(0), bombs = Squad(1);
            // Both squads are accepted in turn, torpedoes first; the bomb squad gets a longer 60 s
            // budget to be ready.
            Assert.Equal(0, torpedoes.CheckDeckAvailable(1, 2, 1, 2, false));
            Until(() => torpedoes.m_CurrentMoveType == MoveType.WaitForTakeOff, "the torpedo squad preparing");
            Assert.Equal(0, bombs.CheckDeckAvailable(0, 2, 0, 2, false));
            Until(() => bombs.m_CurrentMoveType == MoveType.WaitForTakeOff, "the bomb squad preparing");
            RunUntil(() => torpedoes.CheckReadyToTakeoff(), 10, "the torpedo squad ready");
            torpedoes.FlightDeckSquadTakeoff();
            RunUntil(() => bombs.CheckReadyToTakeoff(), 60, "the bomb squad ready");
            bombs.FlightDeckSquadTakeoff();
            RunUntil(() => torpedoes.m_CurrentMoveType == MoveType.EscortTarget && bombs.m_CurrentMoveType == MoveType.EscortTarget, 90, "the squads in the air");
            Vector3 torpedoPoint = Player.transform.position + new Vector3(500f, 0f, 500f), bombPoint = Player.transform.position + new Vector3(-500f, 0f, 500f);
            // Both point orders are accepted (0), with the torpedo run aimed along +x.
            Assert.Equal(0, torpedoes.TorpedoRunPosition(torpedoPoint, Vector3.right));
            Assert.Equal(0, bombs.BombingPosition(bombPoint));
            RunUntil(() => torpedoes.m_CurrentMoveType == MoveType.ReturningToBase, 60, "the torpedoes away");
            // Flat compares horizontal distance only, since the squad flies above the point.
            Assert.True(Flat(torpedoes.transform.position - torpedoPoint).magnitude < 20f);
            RunUntil(() => bombs.m_CurrentMoveType == MoveType.ReturningToBase, 60, "the bombs away");
            // This takes weapon 0 of each plane, torpedo squad first, so the first two are
            // torpedoes and the rest are bombs.
            NFL_bullet[] dropped = new[] { torpedoes, bombs }.SelectMany(q => q.m_allplanes.Select(p => p.Plane.GetWeaponObject(q.WeaponData.PlaneWeaponID, 0))).ToArray();
            // Positions are read only after every drop has hit and stopped moving.
            Until(() => dropped.All(x => x.hitID > 0 && !x.IsFlying), "the drops at their end");
            // Bombs lie on the point; torpedoes ran east from it.
            Assert.All(dropped.Take(2), x => Assert.True(x.transform.position.x > torpedoPoint.x + 50f && Mathf.Abs(x.transform.position.z - torpedoPoint.z) < 20f));
            Assert.All(dropped.Skip(2), x => Assert.True(Flat(x.transform.position - bombPoint).magnitude < 20f));
        }

        [Fact]
        public void A_squad_of_another_client_follows_the_positions_the_server_passes_on()
        {
            EnterWithCarrier();
            NFL_PlaneSquad squad = Airborne(0, 0, 2, Player.transform.position + new Vector3(0f, 60f, 300f));
            // With isOwner false, the squad follows the positions passed to it.
            Player.isOwner = false;
            Vector3 at = Player.transform.position + new Vector3(200f, 60f, 300f);
            // Speed at maximum, heading 90 (+x) and height 60. The position update puts the squad
            // there within one frame; it then moves east more than 50 m in 3 s, and by 5 s it
            // holds still.
            squad.SetControlSyncInfo(squad.MaxSpeed, 90f, 60f, 0f);
            squad.SetSyncPositionInfo(at, 90f);
            Assert.Equal(MoveType.SyncObject, squad.m_CurrentMoveType);
            Engine.RunFrame(Frame);
            Assert.True(Vector3.Distance(at, squad.transform.position) < 1f);
            Run(3f);
            Assert.True(squad.transform.position.x > at.x + 50f);
            Run(2f);
            Vector3 coasted = squad.transform.position;
            Run(1f);
            Assert.Equal(coasted, squad.transform.position);
        }

        [Fact]
        public void On_the_look_out_a_squad_engages_an_enemy_squad_within_its_alert_range()
        {
            EnterWithCarrier();
            NFL_PlaneSquad squad = Airborne(0, 0, 2, Player.transform.position + new Vector3(0f, 60f, 300f));
            // An enemy squad is built from scratch, bound to a ship of the other team and marked
            // as flying.
            NFL_PlaneSquad enemy = Make("Enemy Squad", null, typeof(NFL_PlaneSquad)).GetComponent<NFL_PlaneSquad>();
            enemy.shipValue = UnityEngine.Object.FindObjectsOfType<Wars_ShipLocalValue>().First(s => s.playerTeam != Player.playerTeam);
            enemy.m_isFlying = true;
            enemy.transform.position = squad.transform.position + new Vector3(500f, 0f, 0f);
            // At 500 m the enemy stays out of alert range. At 60 m the squad engages it, and once
            // the enemy stops flying the squad goes back to circling.
            squad.ApplyBasicData(Player, new[] { squad, enemy }.ToList());
            Run(1f);
            Assert.Null(squad.EnemyPlane);

            enemy.transform.position = squad.transform.position + new Vector3(60f, 0f, 0f);
            Run(0.5f);
            Assert.Same(enemy, squad.EnemyPlane);
            Assert.Equal(MoveType.AirToAirAttack, squad.m_CurrentMoveType);
            enemy.m_isFlying = false;
            Run(0.5f);
            Assert.Equal(MoveType.Circling, squad.m_CurrentMoveType);
        }

        [Fact]
        public void Ships_show_the_level_of_detail_of_their_distance_from_the_camera()
        {
            EnterWithCarrier();
            Engine.RunFrame(Frame);
            Wars_ShipLocalValue enemy = UnityEngine.Object.FindObjectsOfType<Wars_ShipLocalValue>().First(s => s.playerTeam != Player.playerTeam);
            // The update manager sits on the main camera. The player's ship shows LOD0 under its
            // own transform, with LOD1 parked at y -10000.
            Assert.NotNull(UnityEngine.Camera.main.GetComponent<NFL_BehaviourUpdateManager>());
            Assert.Same(Player.transform, FindPart("Bridge_LOD0", Player).parent);
            Assert.Equal(-10000f, FindPart("Bridge_LOD1", Player).position.y);
            // A far enemy shows LOD1 with its LOD0 detached; once it is 80 m in front of the
            // camera, the two swap.
            Assert.Same(enemy.transform, FindPart("Bridge_LOD1", enemy).parent);
            Assert.Null(FindPart("Bridge_LOD0", enemy).parent);

            enemy.transform.position = UnityEngine.Camera.main.transform.position + new Vector3(0f, 0f, 80f);
            Engine.RunFrame(Frame);
            Assert.Same(enemy.transform, FindPart("Bridge_LOD0", enemy).parent);
            Assert.Null(FindPart("Bridge_LOD1", enemy).parent);
        }

        private static Vector3 Flat(Vector3 v)
        {
            // Drops the height so that distances are horizontal.
            return new Vector3(v.x, 0f, v.z);
        }

        private static Transform FindPart(string name, Wars_ShipLocalValue ship)
        {
            // Searches the renderers of every LOD level by name; First throws if none matches.
            return ship.GetComponent<LODGroup>().GetLODs().SelectMany(l => l.renderers).First(r => r.name == name).transform;
        }
    }
}
