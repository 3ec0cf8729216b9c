/*
 * Plays the fox booster as one Spine long jump. The jump is placed at the target position and
 * starts partway through its timeline according to the target's x, and the fox is hidden when the
 * jump completes.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class BoosterFoxView : BoosterAnimationViewAbstract
{
    private const string LONG_JUMP = "longjump";

    public SkeletonGraphic skeletonGraphic;
    public AudioSource audioSource;

    public BoosterFoxView() : base(BoosterType.FOX)
    {
    }

    protected override void Start()
    {
        base.Start();
        // Track 2 is used here and in Animate; the zero time scale holds the jump at its start
        // until Animate runs.
        skeletonGraphic.AnimationState.SetAnimation(2, LONG_JUMP, false);
        skeletonGraphic.timeScale = 0f;
    }

    protected override void MoveOut()
    {
        skeletonGraphic.gameObject.SetActive(false);
    }

    protected override void MoveIn()
    {
        skeletonGraphic.gameObject.SetActive(true);
    }

    protected override IEnumerator Animate(Vector3 localPosition)
    {
        MoveIn();
        skeletonGraphic.transform.localPosition = localPosition;
        skeletonGraphic.AnimationState.ClearTracks();
        skeletonGraphic.timeScale = 1f;
        TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(2, LONG_JUMP, false);
        trackEntry.Complete += entry => MoveOut();
        // Skips into the jump by the target's x: x = 280 starts at 0 s, and x = -360 starts at 0.5
        // s.
        trackEntry.trackTime = 0.5f * ((280f - localPosition.x) / 640f);
        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
        yield return null;
    }

    protected override YieldInstruction WaitForExit(Vector3 localPosition)
    {
        // This wait plus the trackTime offset always sums to 0.5 × 650/640 ≈ 0.508 s of jump time,
        // so EXIT fires at the same point of the jump for every x. For example, x = 280 waits
        // about 0.508 s and x = -360 about 0.008 s.
        return new WaitForSeconds(0.5f * ((localPosition.x + 370f) / 640f));
    }
}
