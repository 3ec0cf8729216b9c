/*
 * Destroys a surprise box in three timed steps. It plays the hit animation, then hides the box and
 * plays a particle burst, then starts the base destruction once the particle's duration has
 * passed. The water-cover overrides move the skeleton under the mask and back.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementSurpriseBoxView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;
    [SerializeField] private ParticleSystem psSurpriseBoxDestroy;

    public override void startDestroying()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);
            // The wait uses the length of the first animation in the skeleton data rather than
            // looking up "hit" by name.
            Invoke(nameof(Explode), skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).Animations.Items[0].duration);
        }
    }

    private void Explode()
    {
        if (skeletonGraphic != null && psSurpriseBoxDestroy != null)
        {
            // Disable to hide the gift box
            skeletonGraphic.gameObject.SetActive(false);
            psSurpriseBoxDestroy.Play();
            // Waits the particle system's configured main duration before the base destruction
            // starts.
            Invoke(nameof(Destroy), psSurpriseBoxDestroy.main.duration);
        }
    }

    private void Destroy()
    {
        base.startDestroying();
    }

    protected override void showWaterCover()
    {
        base.showWaterCover();

        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();

        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            skeletonGraphic.transform.SetParent(transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }
}
