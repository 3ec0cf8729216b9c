/*
 * Charging crystal with a Spine skin set by its colour and a glow particle object. Charge 1 shows
 * the normal idle. Charge 0 shows the charged idle with the glow, either at init or after a hit
 * clip when the charge drops. The glow is switched off when destruction finishes. While the water
 * cover is shown, the skeleton and the glow are moved under the cover mask, and they are moved
 * back when it is hidden.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class ElementChargingCrystalView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;
    public ParticleSystem psGlow;

    public ElementChargingCrystalView() : base()
    {
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);

        // A colour with no branch below leaves the skeleton's current skin.
        ElementColor elementColor = (ElementColor)elementData.color;
        if (elementColor == ElementColor.BLUE)
        {
            skeletonGraphic.Skeleton.SetSkin("blue");
        }
        else if (elementColor == ElementColor.GREEN)
        {
            skeletonGraphic.Skeleton.SetSkin("green");
        }
        else if (elementColor == ElementColor.ORANGE)
        {
             skeletonGraphic.Skeleton.SetSkin("orange");
        }
        else if (elementColor == ElementColor.PURPLE)
        {
            skeletonGraphic.Skeleton.SetSkin("purple");
        }
        else if (elementColor == ElementColor.RED)
        {
            skeletonGraphic.Skeleton.SetSkin("red");
        }
        else if (elementColor == ElementColor.YELLOW)
        {
            skeletonGraphic.Skeleton.SetSkin("yellow");
        }

        // Only charges 1 and 0 pick an idle clip; any other charge leaves the animation as it was.
        if (elementData.charge == 1)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "norm idle", false);
        }
        else if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "charge idle", false);
            psGlow.gameObject.SetActive(true);
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // Only a change to charge 0 is animated, with the hit clip and the glow; the base then
        // handles the change.
        if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);
            psGlow.gameObject.SetActive(true);
        }
        base.onChanged(elementData);
    }

    protected override void onFinishDestroying()
    {
        if (psGlow != null)
        {
            // The glow is turned off before the base finishes destruction.
            psGlow.gameObject.SetActive(false);
        }
        base.onFinishDestroying();
    }

    protected override void showWaterCover()
    {
        base.showWaterCover();
        if (WaterCoverMask != null)
        {
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
            // The glow is made first sibling after the skeleton, so it ends up at index 0 with the
            // skeleton at index 1. The same order holds in hideWaterCover.
            psGlow.transform.SetParent(WaterCoverMask.transform);
            psGlow.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();
        if (WaterCoverMask != null)
        {
            skeletonGraphic.transform.SetParent(transform);
            skeletonGraphic.transform.SetAsFirstSibling();
            psGlow.transform.SetParent(transform);
            psGlow.transform.SetAsFirstSibling();
        }
    }
}
