/*
 * Plays the octopus booster as one Spine animation moved to the target's x. It runs at double
 * speed for the first half second, is hidden on completion, and signals EXIT after a fixed 0.88 s.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class BoosterOctopusView : BoosterAnimationViewAbstract
{
    private const string ANIMATION = "animation";

    public SkeletonGraphic skeletonGraphic;
    public AudioSource audioSource;

    public BoosterOctopusView() : base(BoosterType.OCTOPUS)
    {
    }

    protected override void Start()
    {
        base.Start();
        skeletonGraphic.AnimationState.SetAnimation(2, ANIMATION, false);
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

    protected override IEnumerator Animate(Vector3 elementLocalPosition)
    {
        MoveIn();
        Vector3 startPosition = skeletonGraphic.transform.localPosition;
        // Multiplying by 1.05 cancels the base class's division, so x becomes the grid-local x
        // times the grid's x scale; y keeps its current value.
        startPosition.x = elementLocalPosition.x * 1.05f;
        skeletonGraphic.transform.localPosition = startPosition;
        skeletonGraphic.AnimationState.ClearTracks();
        // Double speed for the first 0.5 s of real time covers 1 s of animation before normal
        // speed resumes.
        skeletonGraphic.timeScale = 2f;
        skeletonGraphic.AnimationState.SetAnimation(2, ANIMATION, false).Complete += entry => MoveOut();
        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
        yield return new WaitForSeconds(0.5f);
        skeletonGraphic.timeScale = 1f;
    }

    protected override YieldInstruction WaitForExit(Vector3 elementLocalPosition)
    {
        // The delay is fixed; the target position does not change it.
        return new WaitForSeconds(0.88f);
    }
}
