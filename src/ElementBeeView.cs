/*
 * A bee element that replays an idle Spine animation at random intervals and moves its skeleton
 * into and out of the water cover mask.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementBeeView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        // Random.Range(0, 10) yields 0 to 9, so each delay is 4.0 to 5.8 s in 0.2 s steps.
        Invoke("Idle", 4f + Random.Range(0, 10) / 5f);
    }

    private void Idle()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "idle ani", false);
        }
        // Idle schedules its own next call each time it plays, so the idle keeps repeating.
        Invoke("Idle", 4f + Random.Range(0, 10) / 5f);
    }

    protected override void showWaterCover()
    {
        base.showWaterCover();
        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            // As first sibling under the mask, the skeleton is drawn before, and so behind, the
            // mask's other children.
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();
        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            // Returns the skeleton to the element itself, again as first sibling.
            skeletonGraphic.transform.SetParent(transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }
}
