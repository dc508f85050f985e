/*
 * Drives the battle camera in the shared battle scene and checks where it settles after simulated
 * frames: zoom bands, aim distance, mouse turning and pinching, the scope, target lock and
 * auto-aim, watching teammates after sinking, the aircraft view and cursor locking. Each test
 * starts from EnterBattle. It then sets camera fields or sends clicks, keys and touches, and runs
 * frames with Run or Engine.RunFrame before asserting, because most camera state only changes
 * inside a frame. Camera, Player and the targeting and scene statics are the state all tests read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleCameraTests : BattleSceneTest
    {
        /// <summary>
        /// Prefix of the control-panel paths, joined to a child name such as RangeText or ScopeBtn
        /// for Obj, Shown and Click.
        /// </summary>
        private const string Ctrl = "UIManager/CtrlUI/";

        [Fact]
        public void The_camera_follows_the_ship_in_three_zoom_bands_and_keeps_above_the_waves()
        {
            EnterBattle();
            // Zoom 0 is the far band: near clip 3, with the camera more than 30 units behind the
            // ship on z.
            BattleCamera.SetZoomValue(0f);
            Assert.Equal(BattleCamera.CamStateType.CamOnshipFar, Camera.CurCamState);
            Assert.Equal(3f, Camera.cam.nearClipPlane, 3);
            Assert.True(Camera.cam.transform.position.z < Player.transform.position.z - 30f);

            // Halfway is the near band, with a near clip of 1.125. A request of 1 is then held at
            // 2/3, so the top band cannot be reached until ChangeZoom(true).
            BattleCamera.SetZoomValue(0.5f);
            Assert.Equal(BattleCamera.CamStateType.CamOnshipNear, Camera.CurCamState);
            Assert.Equal(1.125f, Camera.cam.nearClipPlane, 3);
            BattleCamera.SetZoomValue(1f);
            Assert.Equal(2f / 3f, Camera.zoomValue, 3);

            // After ChangeZoom(true) the same request of 1 reaches the scope band. The half second
            // lets the move finish; by then the field of view is at its minimum, the first zoomer
            // is scaled to 1.75 and the zoom group is fully shown.
            Camera.ChangeZoom(true);
            BattleCamera.SetZoomValue(1f);
            Run(0.5f);
            Assert.Equal(BattleCamera.CamStateType.CamOnCam, Camera.CurCamState);
            Assert.Equal(Camera.minFieldOfView, Camera.cam.fieldOfView, 3);
            Assert.Equal(1.75f, Camera.Zoomers[0].localScale.x, 3);
            Assert.Equal(1f, Camera.ZoomGroup[0].alpha);
            // The camera stays at least 2.5 above the highest wave crest (height plus amplitude);
            // the 0.01 allows for float rounding.
            Assert.True(Camera.cam.transform.position.y >= OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude + 2.5f - 0.01f);
        }

        [Fact]
        public void The_aim_gives_shot_distance_bearing_and_the_out_of_range_hint()
        {
            EnterBattle();
            // A face angle of 90 becomes the player's facing, and c_vertical 5 tilts the view down
            // by 5 degrees.
            BattleCamera.SetCameraFaceAngle(90f);
            Camera.c_vertical = 5f;
            Run(0.1f);
            Assert.Equal(90f, Player.faceAngle, 0);
            float height = Camera.cam.transform.position.y;
            // shootAngle holds a distance. It must lie between the floor of 50 and the point where
            // a line falling 5 degrees from camera height h meets the sea: h / sin 5°, about 11.5
            // h.
            Assert.InRange(Player.shootAngle, 50f, height / Mathf.Sin(5f * Mathf.Deg2Rad));
            Assert.False(Shown(Ctrl + "RangeText"));

            // With the view this close to level, the distance is held at the cap of 50 ×
            // DistanceRate, and only then is the out-of-range hint (string 692) shown.
            Camera.c_vertical = 0.2f;
            Run(0.1f);
            Assert.Equal(50f * Wars_Values.DistanceRate, Player.shootAngle);
            Assert.Equal(Str(692), Obj(Ctrl + "RangeText").GetComponent<UnityEngine.UI.Text>().text);

            // Looking 10 degrees up drops the distance to the floor of 50, and the hint is hidden
            // again.
            Camera.c_vertical = -10f;
            Run(0.1f);
            Assert.Equal(50f, Player.shootAngle, 0);
            Assert.False(Shown(Ctrl + "RangeText"));
        }

        [Fact]
        public void Mouse_drag_turns_the_view_two_fingers_zoom_and_the_open_map_stops_both()
        {
            EnterBattle();
            // Sensitivity 5 on both axes scales both the drag and the pinch below.
            BattleCamera.SetCameraSensitive(5f, 5f);
            float yaw = Camera.c_rotY;
            Look(100f, 0f);
            // Worked yaw: a horizontal drag of 100 adds 100 × 5 × fixedDeltaTime × 0.65 degrees.
            Assert.Equal(yaw + 100f * 5f * Time.fixedDeltaTime * 0.65f, Camera.c_rotY, 2);
            // A huge drag is clamped, so the pitch stops at c_MaxVertical and does not pass it.
            Look(0f, -2000f);
            Assert.Equal(Camera.c_MaxVertical, Camera.c_vertical);

            // Two fingers are placed 100 pixels apart, then spread to 200 apart in the next frame.
            // That widening of 100 sets the zoom to 100 × 0.035 × 5 × Frame.
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100) }, new Touch { fingerId = 1, position = new Vector2(200, 100) });
            Engine.RunFrame(Frame);
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(50, 100), phase = TouchPhase.Moved }, new Touch { fingerId = 1, position = new Vector2(250, 100), phase = TouchPhase.Moved });
            Engine.RunFrame(Frame);
            Assert.Equal(100f * 0.035f * 5f * Frame, Camera.zoomValue, 3);
            // Ending and then clearing the touches closes the pinch before the mouse is used
            // again.
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended }, new Touch { fingerId = 1, phase = TouchPhase.Ended });
            Engine.RunFrame(Frame);
            Input.SetTouches();

            // With the map open, a drag leaves the yaw unchanged.
            Click("UIManager/MapBtn");
            yaw = Camera.c_rotY;
            Look(100f, 0f);
            Assert.Equal(yaw, Camera.c_rotY);
        }

        [Fact]
        public void The_scope_button_puts_the_camera_in_the_scope_and_out_again()
        {
            EnterBattle();
            // The first press moves the camera into the scope view and shows the scope overlay;
            // the 0.5 s run lets the move end before the state is read.
            Click(Ctrl + "ScopeBtn");
            Run(0.5f);
            Assert.True(Camera.IsCamtoNear);
            Assert.Equal(BattleCamera.CamStateType.CamOnCam, Camera.CurCamState);
            Assert.True(Shown(Ctrl + "Scope"));

            // A second press reverses it, returning to the near on-ship band, not the far one.
            Click(Ctrl + "ScopeBtn");
            Run(0.5f);
            Assert.False(Camera.IsCamtoNear);
            Assert.Equal(BattleCamera.CamStateType.CamOnshipNear, Camera.CurCamState);
            Assert.False(Shown(Ctrl + "Scope"));
        }

        [Fact]
        public void A_locked_target_is_followed_keeping_the_players_own_turn_of_the_view()
        {
            EnterBattle();
            // Locking while the view is at 30 degrees keeps the yaw at 30; the difference from the
            // target's bearing is kept in camOffset.
            BattleCamera.SetCameraFaceAngle(30f);
            Wars_ShipLocalValue enemy = Ship(1);
            TargetingSystem.SetLockTarget(enemy);
            Run(0.1f);
            Assert.Equal(30f, Camera.c_rotY, 1);

            // Moving the enemy 1500 units east turns the yaw to the new bearing plus the kept
            // offset. Acos of the z part gives the bearing from +z, which holds here because the
            // target lies east of the player.
            enemy.transform.position += new Vector3(1500f, 0f, 0f);
            Run(0.1f);
            Vector3 to = (enemy.transform.position - Player.transform.position).normalized;
            Assert.Equal(Mathf.Acos(to.z) * Mathf.Rad2Deg + Camera.camOffset, Camera.c_rotY, 1);
            Assert.True(Camera.c_rotY > 40f);

            // A sunk target drops the lock and clears the offset to 0.
            enemy.sunk = true;
            Run(0.1f);
            Assert.Null(Camera.LockedTarget);
            Assert.Equal(0f, Camera.camOffset);
        }

        [Fact]
        public void Auto_aim_turns_to_the_nearest_enemy_in_sight_then_the_next_and_says_when_there_is_none()
        {
            EnterBattle();
            // The first click locks Ship(1), and within 3.2 s the yaw turns to its bearing.
            Click("UIManager/AutoAim");
            Assert.Same(Ship(1), TargetingSystem.GetLockedTarget());
            Run(3.2f);
            Assert.Equal(CommonFunc.GetTargetAngle(Player.transform.position, Ship(1).transform.position), Camera.c_rotY, 1);

            // The second click moves on to the next enemy, Ship(3).
            Click("UIManager/AutoAim");
            Assert.Same(Ship(3), TargetingSystem.GetLockedTarget());

            // With every enemy hidden, the click shows message 15013 instead.
            foreach (Wars_ShipLocalValue enemy in TargetingSystem.GetEnemyPlayerTargetList())
            {
                enemy.isShipVisible = false;
            }
            Click("UIManager/AutoAim");
            Assert.Equal(Str(15013), ErrorMessage.Instance.m_MsgText.text);
        }

        [Fact]
        public void A_player_the_server_sinks_stops_watches_living_teammates_and_is_back_at_sea_after_the_revive_time()
        {
            // The revive time of 3 s sets how long the player stays sunk.
            m_Server.Handlers.ReviveSeconds = 3;
            EnterBattle();
            Assert.False(Shown(Ctrl + "CutShip"));
            // Two hits are sent through the server; waiting on Player.sunk covers the round trip
            // before the stop is checked.
            Hit(1, 2, KillMessageSlot.HitType.Normal, true);
            Hit(3, 0, KillMessageSlot.HitType.Normal, true);
            Until(() => Player.sunk, "the sinking");
            Run(0.1f);
            Assert.Equal(0f, Player.trueSpeed);
            // The observer panel starts on the player's own ship.
            Assert.Equal(Player.name, Obj(Ctrl + "CutShip/ShipName").GetComponent<UnityEngine.UI.Text>().text);

            // Right steps through living teammates, Ship(8) then Ship(4), and the armour panel
            // follows the watched ship. The bracket keys step back and forth in the same way.
            Click(Ctrl + "CutShip/Right");
            Assert.Same(Ship(8), NFLSceneManager.observer);
            Click(Ctrl + "CutShip/Right");
            Assert.Same(Ship(4), NFLSceneManager.observer);
            Assert.Equal(Ship(4).name, Obj("UIManager/CtrlUI/ArmorSystem/Ship").GetComponent<UnityEngine.UI.Text>().text);
            Key(KeyCode.LeftBracket);
            Assert.Same(Ship(8), NFLSceneManager.observer);
            Key(KeyCode.RightBracket);
            Assert.Same(Ship(4), NFLSceneManager.observer);

            // After the 3 s revive the player is afloat and watched again, with the panel hidden;
            // one more second lets the ship gain speed.
            Run(3f);
            Assert.False(Player.sunk);
            Assert.Same(Player, NFLSceneManager.observer);
            Assert.False(Shown(Ctrl + "CutShip"));
            Run(1f);
            Assert.True(Player.trueSpeed > 0f);
        }

        [Fact]
        public void Auto_aim_passes_over_an_enemy_the_server_sinks_until_it_is_back_at_sea()
        {
            // A 2-second revive for the enemy sunk here.
            m_Server.Handlers.ReviveSeconds = 2;
            EnterBattle();
            Hit(0, 1, KillMessageSlot.HitType.Normal, true);
            Until(() => Ship(1).sunk, "the sinking");
            // While sunk, Ship(1) is not locked in a full cycle of clicks; after the revive it is
            // locked again.
            Assert.DoesNotContain(Ship(1), AutoAimCycle());
            Run(2f);
            Assert.Contains(Ship(1), AutoAimCycle());
        }

        /// <summary>The targets auto-aim locks on five clicks (as many as the enemies).</summary>
        private static Wars_ShipLocalValue[] AutoAimCycle()
        {
            // Select runs lazily, so ToArray is what makes the five clicks happen, each lock being
            // read right after its click.
            return Enumerable.Range(0, 5).Select(i => { Click("UIManager/AutoAim"); return TargetingSystem.GetLockedTarget(); }).ToArray();
        }

        [Fact]
        public void The_aircraft_panel_turns_the_camera_to_orbit_the_ship_above_the_waves()
        {
            EnterBattle();
            // Showing the aircraft panel moves the camera focus to the planes, shows the cursor
            // and puts the camera cw_maxDisZoom away from the ship.
            BattleAircraftPanel panel = UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel");
            panel.SetVisible(true);
            Run(0.1f);
            Assert.Equal(BattleCamera.CameraFoucsingTarget.Plane, Camera.CamFocus);
            Assert.True(Cursor.visible);
            Assert.Equal(Player.shipData.cw_maxDisZoom, Vector3.Distance(Camera.cam.transform.position, Player.transform.position), 0);

            // Fully zoomed in and pitched to -60, the camera stops at waveHeight + half the
            // amplitude + 2, a lower floor than the surface view's amplitude + 2.5.
            Camera.plane_zoomValue = 0f;
            Camera.plane_camRotX = -60f;
            Run(0.1f);
            Assert.Equal(OceanControlSystem.waveHeight + OceanControlSystem.waveAmplitude * 0.5f + 2f, Camera.cam.transform.position.y, 2);

            // GotoPlaneMap(true) freezes the orbit camera, and the call without an argument frees
            // it. Hiding the panel hands the focus back to the surface ship.
            panel.GotoPlaneMap(true);
            Assert.False(Camera.plane_camMovable);
            panel.GotoPlaneMap();
            Assert.True(Camera.plane_camMovable);
            panel.SetVisible(false);
            Run(0.1f);
            Assert.Equal(BattleCamera.CameraFoucsingTarget.SurfaceShip, Camera.CamFocus);
        }

        [Fact]
        public void Left_alt_frees_and_locks_the_cursor()
        {
            EnterBattle();
            // A battle starts with the cursor locked; each Left Alt press flips it between free
            // and visible and locked and hidden.
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Key(KeyCode.LeftAlt);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Key(KeyCode.LeftAlt);
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void The_tutorial_can_stop_the_view_turning_or_let_it_turn_one_way_only()
        {
            EnterBattle();
            BattleCamera.SetCameraSensitive(5f, 5f);
            // StopCameraRotate blocks all drag turning.
            Camera.StopCameraRotate();
            float yaw = Camera.c_rotY;
            Look(100f, 0f);
            Assert.Equal(yaw, Camera.c_rotY);

            // Limited to Left, a rightward drag is ignored and a leftward one lowers the yaw.
            Camera.StartCameraRotateLimit(CheckLookAround.FingerMoveType.Left);
            Look(100f, 0f);
            Assert.Equal(yaw, Camera.c_rotY);
            Look(-100f, 0f);
            Assert.True(Camera.c_rotY < yaw);

            // The face-angle setter and getter agree without running a frame.
            BattleCamera.SetCameraFaceAngle(45f);
            Assert.Equal(45f, BattleCamera.GetCameraFaceAngle());
        }
    }
}
