/*
 * Plays the bird booster as four copies of one Spine effect. They are started in a staggered
 * sequence at the target's height and all hidden when the last one completes. The EXIT delay is a
 * fixed short wait that does not depend on the target cell.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public sealed class BoosterBirdView : BoosterAnimationViewAbstract
{
    private const string BOOSTER_FX = "boosterFX";
    private const float ANIMATION_DURATION = 0.733f;
    /// <summary>
    /// Public timing constant. WaitForExit's 0.09773333 s equals twice this value.
    /// </summary>
    public const float SPEED = 0.048866667f;

    public SkeletonGraphic skeletonGraphic1;
    public SkeletonGraphic skeletonGraphic2;
    public SkeletonGraphic skeletonGraphic3;
    public SkeletonGraphic skeletonGraphic4;
    public AudioSource audioSource;

    public BoosterBirdView() : base(BoosterType.BIRD)
    {
    }

    protected override void Start()
    {
        base.Start();
        // Setting the effect and then a zero time scale holds each skeleton at the start of
        // boosterFX until Animate restarts it.
        skeletonGraphic1.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic1.timeScale = 0f;
        skeletonGraphic2.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic2.timeScale = 0f;
        skeletonGraphic3.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic3.timeScale = 0f;
        skeletonGraphic4.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic4.timeScale = 0f;
    }

    protected override void MoveOut()
    {
        skeletonGraphic1.gameObject.SetActive(false);
        skeletonGraphic2.gameObject.SetActive(false);
        skeletonGraphic3.gameObject.SetActive(false);
        skeletonGraphic4.gameObject.SetActive(false);
    }

    protected override void MoveIn()
    {
        skeletonGraphic1.gameObject.SetActive(true);
        skeletonGraphic2.gameObject.SetActive(true);
        skeletonGraphic3.gameObject.SetActive(true);
        skeletonGraphic4.gameObject.SetActive(true);
    }

    protected override IEnumerator Animate(Vector3 localPosition)
    {
        MoveIn();
        // All four copies share one start point, centred at x = 0 and 20 units above the target's
        // y. For example, a target y of -100 gives (0, -80).
        Vector3 startPosition = new Vector3(0f, localPosition.y + 20f, 0f);
        skeletonGraphic1.transform.localPosition = startPosition;
        skeletonGraphic2.transform.localPosition = startPosition;
        skeletonGraphic3.transform.localPosition = startPosition;
        skeletonGraphic4.transform.localPosition = startPosition;
        // Sound plays only while the AudioSFX mute flag is off.
        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
        // Clearing the track before SetAnimation restarts the effect from its beginning, even if
        // an earlier run is still on track 0.
        skeletonGraphic1.AnimationState.ClearTracks();
        skeletonGraphic1.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic1.timeScale = 1f;
        // The waits accumulate, so the four copies start 0, 0.02, 0.07 and 0.14 s after Animate
        // begins.
        yield return new WaitForSeconds(0.02f);
        skeletonGraphic2.AnimationState.ClearTracks();
        skeletonGraphic2.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic2.timeScale = 1f;
        yield return new WaitForSeconds(0.05f);
        skeletonGraphic3.AnimationState.ClearTracks();
        skeletonGraphic3.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        skeletonGraphic3.timeScale = 1f;
        yield return new WaitForSeconds(0.07f);
        skeletonGraphic4.AnimationState.ClearTracks();
        // Only the last copy's Complete handler hides all four. It starts last with the same
        // animation, so the earlier copies stay visible until it finishes.
        skeletonGraphic4.AnimationState.SetAnimation(0, BOOSTER_FX, false).Complete += entry => MoveOut();
        skeletonGraphic4.timeScale = 1f;
    }

    protected override YieldInstruction WaitForExit(Vector3 localPosition)
    {
        // This wait is fixed and independent of the target cell, so EXIT follows ENTER by about
        // 0.098 s.
        return new WaitForSeconds(0.09773333f);
    }
}
