/*
 * Drives a spider's spine skeleton on track 0. Selection plays a one-shot bump that returns to
 * looping idle, and two private methods play the flip animation.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementSpiderView : ElementSimpleView
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;

    public override void OnSelectedSpecial()
    {
        // Bump only interrupts idle, so a running bump or flip is left alone; an empty track 0
        // (GetCurrent(0) is null) is left alone too.
        if (skeletonGraphic != null && skeletonGraphic.AnimationState.GetCurrent(0) != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "idle")
        {
            var trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "bump", false);
            // When the bump ends, idle is set again as a loop, which puts the spider back in the
            // state that allows the next bump.
            trackEntry.Complete += a => { skeletonGraphic.AnimationState.SetAnimation(0, "idle", true); };
        }
    }

    private void AnimateDropToGround()
    {
        if (skeletonGraphic != null)
        {
            // After the flip, "back idle loop" replaces idle, so OnSelectedSpecial no longer
            // starts a bump.
            var trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "flip", false);
            trackEntry.Complete += a =>
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "back idle loop", true);
            };
        }
    }

    private void AnimateJump()
    {
        if (skeletonGraphic != null)
        {
            // Unlike AnimateDropToGround, this queues no follow-up after the flip.
            skeletonGraphic.AnimationState.SetAnimation(0, "flip", false);
        }
    }
}
