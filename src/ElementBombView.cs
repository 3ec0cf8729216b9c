/*
 * Bomb view that moves its Spine skeleton under the water-cover mask while the cover is shown and
 * back under the element when it is hidden.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ElementBombView : ElementViewAbstract
{
    /// <summary>
    /// Optional skeleton: every reparenting step is skipped when it is unassigned.
    /// </summary>
    [SerializeField]
    protected SkeletonGraphic skeletonGraphic;

    public ElementBombView() : base()
    {
    }

    protected override void showWaterCover()
    {
        base.showWaterCover();
        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            // SetAsFirstSibling puts the skeleton first among its new siblings, so it is drawn
            // before the mask's other children.
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();
        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            // Returned to this element's own transform, again as the first child.
            skeletonGraphic.transform.SetParent(transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }
}
