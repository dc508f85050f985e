/*
 * Replays and retargets the animation of a referenced Animator: on each enable it restarts a
 * stored state name on layer 0 from the start, JumpTo seeks that same state, and ReplaceAnimation
 * swaps every clip of the current controller for one clip picked from AnimationList.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorRePlaySetting : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(this.targetAnimationState))
        {
            this.animator.Play(this.targetAnimationState, 0, 0f);
        }
    }

    public void SetTargetAnimationState(string animationState)
    {
        this.targetAnimationState = animationState;
    }

    public void JumpTo(float time)
    {
        this.animator.Play(this.targetAnimationState, 0, time);
    }

    public void ReplaceAnimation(int id)
    {
        // Out-of-range ids and null entries leave the controller unchanged; otherwise each
        // original clip maps to the same chosen clip, so every state plays it.
        if (id >= 0 && id < this.AnimationList.Count && this.AnimationList[id] != null)
        {
            AnimatorOverrideController overrideController = new AnimatorOverrideController(this.animator.runtimeAnimatorController);
            List<KeyValuePair<AnimationClip, AnimationClip>> overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
            foreach (AnimationClip key in overrideController.animationClips)
            {
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(key, this.AnimationList[id]));
            }
            overrideController.ApplyOverrides(overrides);
            this.animator.runtimeAnimatorController = overrideController;
        }
    }

    public Animator animator;

    public List<AnimationClip> AnimationList;

    private string targetAnimationState;
}
