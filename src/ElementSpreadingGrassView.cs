/*
 * Shows spreading grass with one of two spine graphics, picked by cell parity so that neighboring
 * cells alternate like a checkerboard.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementSpreadingGrassView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeletonGraphic1;
    [SerializeField] private SkeletonGraphic skeletonGraphic2;

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        if (skeletonGraphic1 != null && skeletonGraphic2 != null)
        {
            // The row and column parities are summed. Cells (0,0) and (1,1) give 0 and use the
            // first graphic; (0,1) gives 1 and uses the second. Both graphics must be assigned, or
            // neither is touched.
            if ((elementData.rc.column % 2 + elementData.rc.row % 2) % 2 == 0)
            {
                skeletonGraphic1.gameObject.SetActive(true);
                skeletonGraphic2.gameObject.SetActive(false);
                skeletonGraphic1.AnimationState.SetAnimation(0, "animation", false);
            }
            else
            {
                skeletonGraphic1.gameObject.SetActive(false);
                skeletonGraphic2.gameObject.SetActive(true);
                skeletonGraphic2.AnimationState.SetAnimation(0, "animation", false);
            }
        }
    }
}
