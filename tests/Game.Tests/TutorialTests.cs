/*
 * Plays the tutorial scene as a player would and checks its step machine. EnterTutorial logs in
 * with a stored progress and waits for the TutorialManager, which Manager reads off
 * NFLSceneManager; Now reads its current step. Aim and LookAt turn the camera with drag input
 * until a ship is centred, and HoldFire holds the fire button. The long test walks every step by
 * time, clicks and shots; shorter tests set CurrentStep directly and check targeting, control
 * handover and the final report. SkillGuidProcessTests checks the skill wind-up bar in battle.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle tutorial as a new player meets it after logging in (the example's
    /// "Tutorial" scene): its steps, cinema steps and the report that leads on to the lobby.</summary>
    public class TutorialTests : LoginSceneTest
    {
        /// <summary>
        /// Prefix of the tutorial UI's paths.
        /// </summary>
        private const string UI = "UIManager/";

        /// <summary>Logs a player with the stored progress in and waits for the tutorial scene.</summary>
        private void EnterTutorial(int progress = 0)
        {
            QuickLogin(p => p.Progress = progress);
            Until(() => Manager != null, "the tutorial");
            Engine.RunFrame(Frame);
        }

        private static TutorialManager Manager
        {
            // Null whenever the scene manager isn't a TutorialManager, as in the lobby.
            get { return NFLSceneManager._instance as TutorialManager; }
        }

        private static Step Now
        {
            get { return Manager.CurrentStep; }
        }

        private static Wars_ShipLocalValue Ship(string name)
        {
            // Spawned ships carry the (Clone) suffix on their names.
            return Manager.GetShip(name + "(Clone)");
        }

        /// <summary>The ship's place on screen.</summary>
        private static Vector3 OnScreen(Wars_ShipLocalValue ship)
        {
            return Camera.main.WorldToScreenPoint(ship.transform.position);
        }

        /// <summary>Turns the view by dragging, as a player does, until the ship sits at the screen's
        /// centre (the crosshair) or the tutorial has reached the step.</summary>
        private static void LookAt(string name, Step until)
        {
            Aim(name, until);
            Assert.Equal(until, Now);
        }

        private static void Aim(string name, Step until)
        {
            // A fixed sensitivity keeps the turn per drag the same from run to run.
            BattleCamera.SetCameraSensitive(5f, 5f);
            // Stops after 100 drags, when the step is reached, or when the ship is centred.
            for (int i = 0; i < 100 && Now != until && !Aimed(name); i++)
            {
                Vector3 p = OnScreen(Ship(name));
                // A ship behind the camera (negative depth) gets a full 400 px sideways drag to
                // turn round; otherwise the drag is 0.15 of the offset from the centre, e.g. a
                // ship at x 740 on a 1280-wide screen gives (740 - 640) * 0.15 = 15 px.
                float dx = p.z < 0f ? 400f : (p.x - Screen.width / 2f) * 0.15f;
                float dy = p.z < 0f ? 0f : (p.y - Screen.height / 2f) * 0.15f;
                // Drags are clamped to 400 px sideways and 200 px up or down.
                Example.Program.Look(Mathf.Clamp(dx, -400f, 400f), Mathf.Clamp(dy, -200f, 200f));
            }
            // A final frame lets the step react to the last drag.
            Engine.RunFrame(Frame);
        }

        private static bool Aimed(string name)
        {
            Vector3 p = OnScreen(Ship(name));
            // Aimed means in front of the camera and within 2 px of the centre on both axes.
            return p.z > 0f && Mathf.Abs(p.x - Screen.width / 2f) < 2f && Mathf.Abs(p.y - Screen.height / 2f) < 2f;
        }

        private static void HoldFire(float seconds)
        {
            Example.Program.Press(Obj(UI + "CtrlUI/FireButton"), seconds);
        }

        [Fact]
        public void A_new_player_plays_the_tutorial_through_to_the_lobby()
        {
            EnterTutorial();
            Assert.Equal("Tutorial", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(Step.Step0, Now);
            // Step0 lasts about 3 s and Step1 another 4.5 s; EnterTutorialAtStep2 waits their 7.6
            // s sum.
            Run(3.1f);
            Assert.Equal(Step.Step1, Now);
            Assert.NotNull(Ship("HuaShengDun(USA)"));
            Run(4.5f);
            Assert.Equal(Step.Step2, Now);
            Assert.Same(Ship("HuaShengDun(USA)"), NFLSceneManager.player);
            Assert.True(Shown(UI + "Dialog/Prompt1"));
            // Centring the target moves the tutorial to Step3, where the crosshair shows.
            LookAt("NeiChuan(JAPAN)", Step.Step3);
            Assert.True(Shown(UI + "Crosshair_Main"));
            Click(UI + "Dialog");
            Assert.Equal(Step.Step4, Now);
            Assert.False(Shown(UI + "TelescopeBut"));
            Click(UI + "Dialog");
            Assert.Equal(Step.Step5, Now);
            Assert.True(Shown(UI + "Dialog/Prompt5"));
            LookAt("NeiChuan(JAPAN)", Step.Step6);
            Assert.True(Shown(UI + "CtrlUI/FireButton"));
            // Holding fire for 1.2 s moves to Step7, which hides the controls.
            HoldFire(1.2f);
            Assert.Equal(Step.Step7, Now);
            Assert.False(Shown(UI + "CtrlUI"));
            Run(4.6f);
            Assert.Equal(Step.Step8, Now);
            // At Step8, control passes to WoErKe and NeiChuan is gone.
            Wars_ShipLocalValue woErKe = Ship("WoErKe(USA)");
            Assert.Same(woErKe, NFLSceneManager.player);
            Assert.Null(Ship("NeiChuan(JAPAN)"));
            // Backward speed lets Step8 end; the loop waits up to 60 s for Step9.
            woErKe.objectSpeed = -1f;
            for (int i = 0; i < 60 && Now == Step.Step8; i++)
            {
                Run(1f);
            }
            Assert.Equal(Step.Step9, Now);
            LookAt("ChangLiang(JAPAN)", Step.Step10);
            Click(UI + "Dialog");
            Assert.Equal(Step.Step11, Now);
            LookAt("ChangLiang(JAPAN)", Step.Step12);
            // Up to 20 rounds of aiming and 0.5 s bursts run until ChangLiang's step ends.
            for (int i = 0; i < 20 && Now == Step.Step12; i++)
            {
                LookAt("ChangLiang(JAPAN)", Step.Step12);
                HoldFire(0.5f);
            }
            Assert.Equal(Step.Step13, Now);
            Run(4.6f);
            Assert.Equal(Step.Step14, Now);
            Assert.Null(Ship("ChangLiang(JAPAN)"));
            Assert.Same(Ship("HuaShengDun(USA)"), NFLSceneManager.player);
            // Aim instead of LookAt, because the step isn't checked right after aiming; it must be
            // Step15 once fire is held.
            Aim("WuDao(JAPAN)", Step.Step15);
            HoldFire(1.2f);
            Assert.Equal(Step.Step15, Now);
            Run(4.6f);
            Assert.Equal(Step.Step16, Now);
            Click(UI + "Dialog");
            Until(() => Obj("UIManager/MainMenuPanel") != null, "the lobby");
            // Finishing the first tutorial sets progress 2 on both the stored player and the
            // client data, adds the tutorial achievement and sends NewPlayerFinishTutorial.
            Assert.Equal(2, m_Player.Progress);
            Assert.Contains((int)TaskType.Tutorial, m_Player.Achievements);
            Assert.Equal(2, Wars_Values.p_data.progress);
            Assert.Contains("NewPlayerFinishTutorial", GameAnalysticsHandler._ins.Events);
        }
    

        /// <summary>Enters the tutorial and lets its opening run to step 2 (the friends at sea).</summary>
        private void EnterTutorialAtStep2()
        {
            EnterTutorial();
            Run(7.6f);
            Assert.Equal(Step.Step2, Now);
        }

        [Fact]
        public void The_battle_tutorial_reported_done_again_keeps_a_higher_progress_and_sends_no_first_time_event()
        {
            EnterTutorialAtStep2();
            m_Player.Progress = 5;
            Wars_Values.p_data.progress = 5;
            // Setting Step17 directly triggers the report.
            Manager.CurrentStep = Step.Step17;
            Until(() => Obj("UIManager/MainMenuPanel") != null, "the lobby");
            Assert.Equal(5, m_Player.Progress);
            Assert.Equal(5, Wars_Values.p_data.progress);
            Assert.DoesNotContain("NewPlayerFinishTutorial", GameAnalysticsHandler._ins.Events);
        }

        [Fact]
        public void A_player_who_has_done_the_battle_tutorial_logs_in_to_the_lobby()
        {
            EnterLobby();
            Assert.Null(Manager);
        }

        [Fact]
        public void AttachMaker_leaves_ChangLiang_the_only_target_with_its_HP_bar_while_step_12_lasts()
        {
            EnterTutorialAtStep2();
            Manager.CurrentStep = Step.Step9;
            // Before Step12, several ships are targets.
            Assert.True(TargetingSystem._ins._targets.Count > 1);
            Manager.CurrentStep = Step.Step12;
            Engine.RunFrame(Frame);
            Wars_ShipLocalValue changLiang = Ship("ChangLiang(JAPAN)");
            // After a frame in Step12, only ChangLiang is a target; it shows its HP bar and is
            // locked.
            Assert.Equal(new[] { changLiang }, TargetingSystem._ins._targets.Keys);
            Assert.True(Shown(changLiang.name + "/HPBAR"));
            Assert.Same(changLiang, TargetingSystem.GetLockedTarget());
        }

        [Fact]
        public void AttachMaker_without_a_player_registers_nothing_and_runs_on()
        {
            EnterTutorialAtStep2();
            // The player is cleared after Step6 and Step9 but before Step12, and three frames with
            // no player must leave the target list empty without halting the run.
            Manager.CurrentStep = Step.Step6;
            Engine.RunFrame(Frame);
            Manager.CurrentStep = Step.Step9;
            NFLSceneManager.player = null;
            Manager.CurrentStep = Step.Step12;
            Engine.RunFrames(3, Frame);
            Assert.Empty(TargetingSystem._ins._targets);
        }

        [Fact]
        public void Step_8_hands_WoErKe_control_and_the_camera_its_heading_and_the_fleet_follows_its_orders()
        {
            EnterTutorialAtStep2();
            Wars_ShipLocalValue woErKe = Ship("WoErKe(USA)");
            // A 90 degree heading, which the camera must take on.
            woErKe.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            Manager.CurrentStep = Step.Step8;
            Engine.RunFrames(2, Frame);
            Assert.Same(woErKe, NFLSceneManager.player);
            Assert.Same(woErKe, NFLSceneManager.observer);
            // Compared at 0 decimal places, so the camera yaw only needs to round to 90.
            Assert.Equal(90f, Camera.main.transform.eulerAngles.y, 0);
            // One fleet ship is destroyed first, so the rest must still follow with a gap in the
            // fleet.
            UnityEngine.Object.Destroy(Ship("GeWen(USA)").gameObject);
            Engine.RunFrame(Frame);
            woErKe.objectSpeed = 0.5f;
            woErKe.turnAngle = -1f;
            Engine.RunFrame(Frame);
            // NanDe copies WoErKe's speed, and BenHaMu its turn angle.
            Assert.Equal(0.5f, Ship("NanDe(USA)").objectSpeed);
            Assert.Equal(-1f, Ship("BenHaMu(USA)").turnAngle);
        }
}

    /// <summary>The skill wind-up bar under the battle's skill bar.</summary>
    public class SkillGuidProcessTests : BattleSceneTest
    {
        /// <summary>
        /// The bar is spawned as a clone under the skill bar.
        /// </summary>
        private const string Bar = "UIManager/Skills/GuidProcess(Clone)";

        [Fact]
        public void A_skills_wind_up_shows_its_name_and_a_draining_bar_hidden_when_it_plays()
        {
            EnterBattle();
            // Z starts a skill, and its wind-up bar appears within some frames.
            Key(KeyCode.Z);
            Until(() => Obj(Bar) != null, "the wind-up bar");
            Assert.Equal("Rapid Reload", Text(Bar + "/SkillName"));
            Slider slider = Obj(Bar + "/Process").GetComponent<Slider>();
            float first = slider.value;
            Run(0.5f);
            // After 0.5 s the slider has dropped by at least 0.1 and still stays at or above 0.1.
            Assert.InRange(slider.value, 0.1f, first - 0.1f);
            Until(() => Obj(Bar) == null, "the skill's play");
            // Once the skill plays, skill 104 on the player's seat has keep time left.
            Assert.True(SkillSystem.Ins.GetSkill(Player.seatID, 104).KeepTime > 0f);
        }
    }
}
