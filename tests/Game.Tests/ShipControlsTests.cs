/*
 * Drives the battle scene through its input helpers and checks the player ship's controls: the
 * range ruler and camera, the map toggle and which control panels it hides, the steering wheel,
 * keyboard rudder and throttle, the compass, the chat and key-help panels, and the safe zone's
 * border. Each test starts with EnterBattle and then advances time with Run, Key, HoldKey or
 * single engine frames. It reads state back from Player, Camera, Wars_Values and objects found by
 * their path under UIManager. Static hooks such as EventClass.OnDragUIPosChange are shared with
 * the game code, so a test that sets one clears it again at its end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShipControlsTests : BattleSceneTest
    {
        /// <summary>
        /// Path prefix of the ShipOperateType2 control scheme, whose DragRegion, Wheel,
        /// CameraHeading and ShipHeading children the wheel test reads.
        /// </summary>
        private const string Wheel = "UIManager/ShipOperateType2/";

        [Fact]
        public void Dragging_the_ruler_sets_the_aim_distance_and_then_the_ruler_follows_the_camera()
        {
            EnterBattle();
            float before = Player.shootAngle;
            // A drag of 100 downward on the ruler adds 5 km to the aim. The new reading should be
            // the old shootAngle divided by DistanceRate, plus 5, and the camera's target distance
            // should be that reading times DistanceRate.
            Example.Program.Drag(Obj("UIManager/CtrlUI/Ruler/ClickRegion"), 0f, -100f);
            Run(0.5f);
            // The label is parsed with the invariant culture after its unit is stripped, so its
            // decimal point reads the same under any machine locale.
            float km = float.Parse(Text("UIManager/CtrlUI/Ruler/Value").Replace(" Km", ""), System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(Camera.rulerMode);
            Assert.Equal(km * Wars_Values.DistanceRate, Camera.targetDis, 0);
            Assert.Equal(before / Wars_Values.DistanceRate + 5f, km, 1);
            // The aim is the ruler's distance less the camera's distance behind the ship.
            Assert.InRange(Player.shootAngle, Camera.targetDis - 100f, Camera.targetDis);

            // Turning the view ends ruler mode, and the label then follows shootAngle again, shown
            // with two decimals and the unit.
            Look(0f, 40f);
            Run(0.1f);
            Assert.False(Camera.rulerMode);
            Assert.Equal((Player.shootAngle / Wars_Values.DistanceRate).ToString("F2") + " Km", Text("UIManager/CtrlUI/Ruler/Value"));
        }

        [Fact]
        public void The_map_opens_and_closes_by_click_or_M_hiding_the_controls_of_the_chosen_scheme()
        {
            EnterBattle();
            // Clicking the speed bar picks scheme 0, so the later checks can tell that closing the
            // map brings back that scheme and not scheme 2.
            Click("UIManager/BattleSettingPanel/SpeedBar");
            Assert.True(Shown("UIManager/ShipOperateType0"));
            Assert.False(Shown("UIManager/ShipOperateType2"));

            Click("UIManager/MapBtn");
            Assert.True(Wars_Values.isInMap);
            Assert.True(Shown("UIManager/MinimapPanel"));
            Assert.True(Shown("UIManager/MapBtn/Back"));
            // Fog is off while the map is open and comes back on when it closes.
            Assert.False(RenderSettings.fog);
            foreach (string hidden in new[] { "CtrlUI", "GunAimer", "ShipOperateType0", "TargetingSystem", "CapturePointStatePanel" })
            {
                Assert.False(Shown("UIManager/" + hidden), hidden);
            }

            Key(KeyCode.M);
            Assert.False(Wars_Values.isInMap);
            Assert.False(Shown("UIManager/MinimapPanel"));
            Assert.True(RenderSettings.fog);
            foreach (string shown in new[] { "CtrlUI", "GunAimer", "ShipOperateType0", "TargetingSystem", "CapturePointStatePanel" })
            {
                Assert.True(Shown("UIManager/" + shown), shown);
            }
            Assert.False(Shown("UIManager/ShipOperateType2"));

            // With IsNeedDisploy set to 1 and the map closed, two presses of M end with the map
            // open.
            Wars_Values.CombatData.IsNeedDisploy = 1;
            Key(KeyCode.M);
            Key(KeyCode.M);
            Assert.True(Wars_Values.isInMap);
        }

        [Fact]
        public void The_wheel_steers_while_dragged_keys_steer_and_set_speed_and_the_compass_turns()
        {
            List<float> speeds = new List<float>();
            // Collects every value the game reports through this static hook; the first one, sent
            // on entering battle, is the starting speed of 1.
            EventClass.OnDragUIPosChange = speeds.Add;
            EnterBattle();
            Assert.Equal(1f, Player.objectSpeed);
            Assert.Equal(1f, speeds[0]);

            GameObject region = Obj(Wheel + "DragRegion");
            // The pointer starts straight above the wheel and moves to straight right, a quarter
            // turn clockwise: turnAngle becomes 0.25 and the wheel's z rotation 270, which is -90
            // wrapped into 0 to 360.
            PointerEventData data = new PointerEventData(EventSystem.current) { pointerId = 0, position = new Vector2(0f, 80f) };
            ExecuteEvents.Execute(region, data, ExecuteEvents.beginDragHandler);
            data.position = new Vector2(80f, 0f);
            ExecuteEvents.Execute(region, data, ExecuteEvents.dragHandler);
            Assert.Equal(0.25f, Player.turnAngle, 2);
            Assert.Equal(270f, Obj(Wheel + "Wheel").transform.localEulerAngles.z, 0);
            // Ending the drag puts the rudder back to the centre at once.
            ExecuteEvents.Execute(region, data, ExecuteEvents.endDragHandler);
            Assert.Equal(0f, Player.turnAngle);

            Input.PressKey(KeyCode.A);
            // Holding A for 0.05 s gives a turnAngle of about -0.5, and one frame after release it
            // is back to 0.
            Run(0.05f);
            Assert.Equal(-0.5f, Player.turnAngle, 1);
            Input.ReleaseKey(KeyCode.A);
            Engine.RunFrame(Frame);
            Assert.Equal(0f, Player.turnAngle);

            // S lowers speed by about 0.8 per second: 1 - 0.8 × 0.5 = 0.6. Three more seconds
            // would reach -1.8, but speed stops at -1. Each change is also reported through the
            // drag hook.
            HoldKey(KeyCode.S, 0.5f);
            Assert.Equal(0.6f, Player.objectSpeed, 1);
            Assert.Equal(Player.objectSpeed, speeds[speeds.Count - 1]);
            HoldKey(KeyCode.S, 3f);
            Assert.Equal(-1f, Player.objectSpeed);

            // The compass shows the camera heading as it is and the ship needle as camera heading
            // minus ship yaw, wrapped into 0 to 360; a ship yaw of 90 would put the needle at 330.
            BattleCamera.SetCameraFaceAngle(60f);
            Run(0.1f);
            Assert.Equal(60f, Obj(Wheel + "CameraHeading").transform.localEulerAngles.z, 0);
            float ship = Player.transform.eulerAngles.y;
            Assert.Equal(Mathf.Repeat(60f - ship, 360f), Obj(Wheel + "ShipHeading").transform.localEulerAngles.z, 0);
            // Clears the static hook so that later tests do not feed this list.
            EventClass.OnDragUIPosChange = null;
        }

        [Fact]
        public void Q_and_E_step_the_rudder_Y_and_Esc_open_and_close_chat_F1_shows_the_keys()
        {
            EnterBattle();
            // Q steps the rudder by 0.5 toward -1 and stops there; E then steps back through 0 to
            // 1 and stops there.
            float[] q = { -0.5f, -1f, -1f };
            foreach (float notch in q)
            {
                Key(KeyCode.Q);
                Assert.Equal(notch, Player.turnAngle);
            }
            float[] e = { -0.5f, 0f, 0.5f, 1f, 1f };
            foreach (float notch in e)
            {
                Key(KeyCode.E);
                Assert.Equal(notch, Player.turnAngle);
            }

            Key(KeyCode.Y);
            Assert.True(Shown("UIManager/SendMsgPanel2"));
            Assert.False(Shown("UIManager/SMSPanelForBattle2"));
            // While the chat panel is open, Q leaves the rudder at 1.
            Key(KeyCode.Q);
            Assert.Equal(1f, Player.turnAngle);
            Key(KeyCode.Escape);
            Assert.False(Shown("UIManager/SendMsgPanel2"));

            // The key map shows while F1 is held and is hidden one frame after release.
            Input.PressKey(KeyCode.F1);
            Engine.RunFrame(Frame);
            Assert.Equal("M: map", Text("UIManager/PCKeys/KeyMap"));
            Input.ReleaseKey(KeyCode.F1);
            Engine.RunFrame(Frame);
            Assert.False(Shown("UIManager/PCKeys/KeyMap"));
        }

        [Fact]
        public void The_safe_zones_border_shows_while_the_map_is_open_or_the_ship_is_far_from_its_centre()
        {
            EnterBattle();
            MeshRenderer border = Obj("SafeZone").GetComponent<MeshRenderer>();
            Run(0.3f);
            // With the ship at its start and the map closed, the border stays hidden; opening the
            // map shows it and closing the map hides it again.
            Assert.False(border.enabled);
            Click("UIManager/MapBtn");
            Run(0.3f);
            Assert.True(border.enabled);
            Click("UIManager/MapBtn");
            Run(0.3f);
            Assert.False(border.enabled);

            // The zone is 4000 wide, setting 3 is 0.8: the border shows past 1600 from the centre.
            Vector3 centre = border.transform.position;
            // 1590 is just inside the 1600 limit, so the border stays hidden.
            Player.transform.position = centre + new Vector3(1590f, 0f, 0f);
            Run(0.3f);
            Assert.False(border.enabled);
            // This offset lies sqrt(1000² + 1300²) ≈ 1640 from the centre, past 1600, so the
            // border shows.
            Player.transform.position = centre + new Vector3(1000f, 0f, -1300f);
            Run(0.3f);
            Assert.True(border.enabled);
        }
    }
}
