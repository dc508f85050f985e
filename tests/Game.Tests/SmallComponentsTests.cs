/*
 * Runs three small components in a hand-built scene with the engine's frame stepper: FlashUI's
 * alpha blinking on unscaled time, AnimatorRePlaySetting's restart, jump and clip replacement on
 * an Animator, and SourceCtrl's removal of soundless objects and its countdown over a clip's
 * length. Each test makes its objects with Make, sets them up, and steps frames of a chosen length
 * before checking.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SmallComponentsTests : SceneTest
    {
        [Fact]
        public void FlashUI_switches_alpha_every_interval_of_unscaled_time()
        {
            GameObject go = Make("Flash", null, typeof(Image));
            FlashUI flash = go.AddComponent<FlashUI>();
            flash.TargetImage = go.GetComponent<Image>();
            flash.Interval = 0.5f;
            // A time scale of 0 shows that the blink uses unscaled time. Alpha stays 1 through 0.5
            // s, turns 0 on the frame at 0.6 s, and is back to 1 by 1.1 s.
            Time.timeScale = 0f;

            Engine.RunFrame(0.1f);
            Assert.Equal(1f, flash.TargetImage.color.a);
            Engine.RunFrames(4, 0.1f);
            Assert.Equal(1f, flash.TargetImage.color.a);
            Engine.RunFrame(0.1f);
            Assert.Equal(0f, flash.TargetImage.color.a);
            Engine.RunFrames(5, 0.1f);
            Assert.Equal(1f, flash.TargetImage.color.a);
        }

        [Fact]
        public void AnimatorRePlaySetting_replays_jumps_and_replaces_clips()
        {
            AnimationClip idle = new AnimationClip { name = "Idle" };
            AnimationClip hit = new AnimationClip { name = "Hit" };
            AnimationClip plane = new AnimationClip { name = "Plane" };
            GameObject go = Make("Icon", null, typeof(Animator));
            // The object is inactive while it is set up, so the target state Hit applies on
            // activation; each later activation restarts it at normalized time 0.
            go.SetActive(false);
            Animator animator = go.GetComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController(idle, hit);
            AnimatorRePlaySetting setting = go.AddComponent<AnimatorRePlaySetting>();
            setting.animator = animator;
            setting.AnimationList = new List<AnimationClip> { plane, null };
            setting.SetTargetAnimationState("Hit");

            go.SetActive(true);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Hit"));
            Assert.Equal(0f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            Engine.RunFrames(3, 0.1f);
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal(0f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

            setting.JumpTo(0.5f);
            Assert.Equal(0.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

            RuntimeAnimatorController before = animator.runtimeAnimatorController;
            setting.ReplaceAnimation(1);
            // Index 1 holds null, and 2 and -1 lie outside the two-entry list, so none of these
            // calls changes the controller.
            setting.ReplaceAnimation(2);
            setting.ReplaceAnimation(-1);
            Assert.Same(before, animator.runtimeAnimatorController);

            // Index 0 wraps the controller in an override that maps every original clip, Idle and
            // Hit, to Plane.
            setting.ReplaceAnimation(0);
            AnimatorOverrideController overrides = Assert.IsType<AnimatorOverrideController>(animator.runtimeAnimatorController);
            Assert.Same(plane, overrides[idle]);
            Assert.Same(plane, overrides[hit]);
        }

        [Fact]
        public void SourceCtrl_destroys_silent_objects_and_counts_down_a_clip()
        {
            GameObject bare = Make("NoSource");
            bare.AddComponent<SourceCtrl>();
            GameObject noClip = Make("NoClip", null, typeof(AudioSource));
            noClip.AddComponent<SourceCtrl>();
            // After one frame, an object with no AudioSource and one whose source has no clip are
            // both destroyed, and Unity's == null reports them gone.
            Engine.RunFrame(Frame);
            Assert.True(bare == null);
            Assert.True(noClip == null);

            GameObject sound = Make("Shot", null, typeof(AudioSource));
            sound.SetActive(false);
            // 44100 samples at 44100 Hz make a clip of 1 s.
            sound.GetComponent<AudioSource>().clip = AudioClip.Create("Shot", 44100, 1, 44100, false);
            SourceCtrl ctrl = sound.AddComponent<SourceCtrl>();
            Engine.RunFrame(0.1f);
            sound.SetActive(true);
            // The countdown's first step runs at once and takes off the last frame's time.
            FieldInfo timer = typeof(SourceCtrl).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(1.0f, (float)timer.GetValue(ctrl), 3);
            // Five frames of 0.1 s take it to 0.5, and six more take it to zero or below; the
            // object is not destroyed when the countdown ends.
            Engine.RunFrames(5, 0.1f);
            Assert.Equal(0.5f, (float)timer.GetValue(ctrl), 3);
            Engine.RunFrames(6, 0.1f);
            Assert.True((float)timer.GetValue(ctrl) <= 0.0001f);
            Assert.True(sound != null);
        }
    }
}
