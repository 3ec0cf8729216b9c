/*
 * Gives a rainbow bomb a looping Spine animation that matches its colour. The base bomb view's
 * initialisation runs first. The colour is then read from the element data to pick the clip, and
 * the base class handles moving the skeleton under the water cover.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementBombRainbowView : ElementBombView
{
    public ElementBombRainbowView() : base()
    {
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        // Base setup must run first; the colour animation below is applied to the skeleton
        // afterwards.
        base.init(elementData, gridView);
        if (skeletonGraphic != null)
        {
            // The stored colour value is cast to the enum; a colour with no branch below leaves
            // track 0 as it was. Every clip is set to loop.
            ElementColor elementColor = (ElementColor)elementData.color;
            if (elementColor == ElementColor.BLUE)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Blue", true);
            }
            else if (elementColor == ElementColor.GREEN)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Green", true);
            }
            else if (elementColor == ElementColor.ORANGE)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Orange", true);
            }
            else if (elementColor == ElementColor.PURPLE)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Purple", true);
            }
            else if (elementColor == ElementColor.RED)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Red", true);
            }
            else if (elementColor == ElementColor.YELLOW)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Yellow", true);
            }
        }
    }
}
