/*
 * Checks the static side of the scene manager hub: the shared random table, and the static Request
 * methods that forward to whichever instance is live. RecordingHub overrides each hub method to
 * record a tag ending in one argument, so the order of forwarded calls can be compared.
 * SYRITRASceneManager and NFLSceneManager are used interchangeably for static members, and both
 * reach the same table, instance and player fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneHubTests : SceneTest
    {
        /// <summary>
        /// Each override records its kind plus the one argument the test sets to a distinct value,
        /// so one list shows which method ran for which request.
        /// </summary>
        private class RecordingHub : NFLSceneManager
        {
            public readonly List<string> Calls = new List<string>();
            public override void PlayerFireGun(int gunSetID, int barrelID, Vector3 pos, Vector3 dir, int shooterSeatID) { Calls.Add("Fire" + gunSetID); }
            public override void FlyingSquadSetReady(MsgClass.Req_PlanePrepare info) { Calls.Add("Ready"); }
            public override void AerialAttackAirToAir(int a, int b, int c, int d) { Calls.Add("AirToAir" + d); }
            public override void AerialAttackGroundToAir(int a, int b, int c) { Calls.Add("GroundToAir" + c); }
            public override void AirToGroundAttack(int a, int b, Vector3 pos, float rotY) { Calls.Add("AirToGround" + b); }
            public override void ConfirmHit(int a, int b, int c, int d) { Calls.Add("Hit" + d); }
            public override void ConfirmHitWithBullet(int a, int b, int c, int d, int e, int f) { Calls.Add("HitBullet" + f); }
            public override void PlaneSquadLanding(int a, int b, int c) { Calls.Add("Landing" + c); }
            public override void PlaneSquadLandingFinished(int a, int b) { Calls.Add("Landed" + b); }
            public override void SendTakeoffRequest(int a, int b) { Calls.Add("Takeoff" + b); }
        }

        private static float[] ConfigValues()
        {
            string file = Path.Combine(Resources.Root, "Config", "WarsRandomTable.txt");
            // Skips the header line and parses the second tab-separated column with the invariant
            // culture, so the decimal point is read the same on every machine.
            return File.ReadAllLines(file).Skip(1).Select(l => float.Parse(l.Split('\t')[1], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void Random_table_is_the_config_table_walked_by_a_cursor_that_wraps()
        {
            Make("SceneManager", null, typeof(NFLSceneManager));
            float[] expected = ConfigValues();
            Assert.Equal(10000, expected.Length);

            // Starting at 9998 shows the wrap: the third read returns index 0 while the cursor
            // keeps counting to 10001 without resetting.
            int cursor = 9998;
            Assert.Equal(expected[9998], SYRITRASceneManager.GetRandomTable(ref cursor));
            Assert.Equal(expected[9999], NFLSceneManager.GetRandomTable(ref cursor));
            Assert.Equal(expected[0], SYRITRASceneManager.GetRandomTable(ref cursor));
            Assert.Equal(10001, cursor);
            // The fixed lookup wraps its index too, so 10005 and 5 give the same value.
            Assert.Equal(expected[5], NFLSceneManager.GetRandomTableFixed(10005));
            Assert.Equal(expected[5], SYRITRASceneManager.GetRandomTableFixed(5));
        }

        [Fact]
        public void Requests_reach_the_live_hub_are_dropped_without_one_and_statics_clear_on_destroy()
        {
            // No hub exists yet, so this request is dropped without error.
            SYRITRASceneManager.RequestTakeoff(1, 2);
            GameObject go = Make("SceneManager", null, typeof(RecordingHub));
            RecordingHub hub = go.GetComponent<RecordingHub>();
            NFLSceneManager.player = Make("Ship", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            // Observer is set to the player so that clearing both fields on destroy can be
            // checked.
            NFLSceneManager.observer = NFLSceneManager.player;
            Assert.Same(hub, NFLSceneManager._instance);

            SYRITRASceneManager.RequestPlayerFireGun(1, 0, Vector3.zero, Vector3.forward, 3);
            NFLSceneManager.RequestFlyingSquadSetReady(new MsgClass.Req_PlanePrepare());
            // The four-argument overload goes air-to-air and the three-argument one goes
            // ground-to-air.
            NFLSceneManager.RequestAerialAttack(1, 2, 3, 4);
            NFLSceneManager.RequestAerialAttack(1, 2, 5);
            NFLSceneManager.RequestAirToGroundAttack(1, 6, Vector3.zero, 0f);
            // The four-argument overload confirms a plain hit and the six-argument one confirms a
            // hit with a bullet.
            NFLSceneManager.RequestConfirmHit(1, 2, 3, 7);
            NFLSceneManager.RequestConfirmHit(1, 2, 3, 4, 5, 8);
            NFLSceneManager.RequestPlaneSquadLanding(1, 2, 9);
            NFLSceneManager.RequestLandingFinished(1, 10);
            NFLSceneManager.RequestTakeoff(1, 11);
            Assert.Equal(new[] { "Fire1", "Ready", "AirToAir4", "GroundToAir5", "AirToGround6", "Hit7", "HitBullet8", "Landing9", "Landed10", "Takeoff11" }, hub.Calls);

            // Destroying the hub clears the instance, player and observer statics.
            Object.Destroy(go);
            Assert.Null(NFLSceneManager._instance);
            Assert.Null(SYRITRASceneManager.player);
            Assert.Null(SYRITRASceneManager.observer);
            // With no instance left this request is dropped, so the list keeps its ten calls.
            SYRITRASceneManager.RequestTakeoff(1, 12);
            Assert.Equal(10, hub.Calls.Count);
        }
    }
}
