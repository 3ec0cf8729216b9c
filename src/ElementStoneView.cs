/*
 * Shows a stone through a three-stage spine skeleton. At init the charge picks the idle stage, and
 * each hit plays the matching hit animation with a particle. Destruction plays the last hit and
 * hands over to the base destruction 0.1 seconds later.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementStoneView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;
    [SerializeField] private ParticleSystem psStoneDestroy;

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        if (skeletonGraphic != null)
        {
            // Charges 2, 1 and 0 map to stages 1, 2 and 3. Any other charge leaves the skeleton's
            // current animation.
            if (elementData.charge == 2)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 idle", false);
            }
            else if (elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 idle", false);
            }
            else if (elementData.charge == 0)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 idle", false);
            }
        }
    }

    public override void onChanged(ElementData elementData)
    {
        if (skeletonGraphic != null && psStoneDestroy != null)
        {
            // The new charge names the stage just broken: falling to 1 plays the stage 1 hit, and
            // falling to 0 plays the stage 2 hit.
            if (elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 hit", false);
                psStoneDestroy.Play();
            }
            else if (elementData.charge == 0)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 hit", false);
                psStoneDestroy.Play();
            }
        }
        base.onChanged(elementData);
    }

    public override void startDestroying()
    {
        if (skeletonGraphic != null && psStoneDestroy != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 hit", false);
            psStoneDestroy.Play();
        }
        // The base startDestroying runs through Destroy after 0.1 seconds, so the final hit
        // animation starts showing first.
        Invoke(nameof(Destroy), 0.1f);
    }

    private void Destroy()
    {
        base.startDestroying();
    }
}
