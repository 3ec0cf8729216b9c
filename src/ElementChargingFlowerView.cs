/*
 * Flower whose open and close clips depend on whether its charge went down or up since the last
 * update. The last charge is kept in a field; init and onChanged both pass the new charge through
 * SetCharge, which compares, plays a clip and stores the value.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class ElementChargingFlowerView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    /// <summary>
    /// Starts at int.MaxValue, so the first SetCharge always counts as a drop: an initial charge of
    /// 1 plays "Open 1", 0 plays "Open 2", and 2 plays nothing.
    /// </summary>
    private int charge = int.MaxValue;
    private Vector3 initScale = new Vector3(1.2f, 1.2f, 1.0f);

    public ElementChargingFlowerView() : base()
    {
    }
    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        SetCharge(elementData.charge);
        // The scale is assigned, not added to, so repeated init calls leave it at 1.2 × 1.2.
        transform.localScale = initScale;

    }

    public override void onChanged(ElementData elementData)
    {
        SetCharge(elementData.charge);
        base.onChanged(elementData);
    }

    private void SetCharge(int newCharge)
    {
        if (skeletonGraphic != null)
        {
            // Drops: 2→1 plays "Open 1" and 1→0 plays "Open 2". Rises: 0→1 plays "Close 2" and 1→2
            // plays "Close 1". An unchanged charge plays nothing.
            if (charge > newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 1", false);
                }
                else if (newCharge == 0)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 2", false);
                }
            }
            else if (charge < newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 2", false);
                }
                else if (newCharge == 2)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 1", false);
                }
            }
        }
        // Stored even when there is no skeleton, so later comparisons stay correct.
        charge = newCharge;
    }
}
