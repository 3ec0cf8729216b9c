/*
 * Clam that opens when its charge reaches 0. When the charge goes from 0 back to 1, it loads the
 * closing clip frozen, holds it for 0.5 s and then lets it play. lastCharge records the previous
 * charge so the close runs only after a 0.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class ElementClamView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    /// <summary>
    /// −1 means no charge has been seen yet, so a first charge of 1 does not trigger the close.
    /// </summary>
    private int lastCharge = -1;

    public ElementClamView() : base()
    {
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    private void ResetView(ElementData elementData)
    {
        if (elementData.charge == 0)
        {
            // The open clip is started through Invoke rather than called directly.
            Invoke("AnimateOpen", 0.0f);
        }
        else if (elementData.charge == 1 && lastCharge == 0)
        {
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "hit 2", false);
                // TimeScale 0 stops the whole animation state, so "hit 2" waits at its start until
                // AnimateClose sets it back to 1 after 0.5 s.
                skeletonGraphic.AnimationState.TimeScale = 0.0f;
            }
            Invoke("AnimateClose", 0.5f);
        }

        // Updated for every charge, including values that trigger no animation.
        lastCharge = elementData.charge;
    }

    private void AnimateOpen()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit 1", false);
        }
    }

    private void AnimateClose()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.TimeScale = 1f;
        }
    }
}
