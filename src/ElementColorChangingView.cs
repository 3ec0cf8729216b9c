/*
 * Element that changes colour with an animation. On each change it plays "prechange", swaps the
 * skin to the new colour, plays "postchange", and only then lets the base process the change.
 * Destruction plays its particles and finishes 0.1 s later. While the water cover is shown, the
 * skeleton is moved under the cover mask.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public sealed class ElementColorChangingView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private ParticleSystem psDestroyElement;

    public ElementColorChangingView() : base()
    {
    }

    public override void onChanged(ElementData elementData)
    {
        // The skin is swapped when "prechange" completes, so the old colour stays visible until
        // then.
        skeletonGraphic.AnimationState.SetAnimation(0, "prechange", false).Complete += delegate (TrackEntry b) {
            SetColor((ElementColor)elementData.color);
            skeletonGraphic.AnimationState.SetAnimation(0, "postchange", false).Complete += delegate (TrackEntry a)
            {
                // The base change handling waits for both clips, so it runs as late as their
                // combined length.
                base.onChanged(elementData); 
            };
        };
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        SetColor((ElementColor)elementData.color);
        skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
    }

    private void runPSDesrtroy()
    {
        if(psDestroyElement != null)
        {
            psDestroyElement.Play();
        }
    }

    public override void startDestroying()
    {
        runPSDesrtroy();
        // The view finishes 0.1 s after the particles start, without waiting for them to end.
        Invoke("onFinishDestroying", 0.1f);
    }
    protected override void showWaterCover()
    {
        base.showWaterCover();
        if (WaterCoverMask != null)
        {
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();
        if (WaterCoverMask != null)
        {
            skeletonGraphic.transform.SetParent(transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }
    /// <summary>
    /// A colour with no matching branch leaves the current skin.
    /// </summary>
    private void SetColor(ElementColor color)
    {
        if (color == ElementColor.BLUE)
        {
            skeletonGraphic.Skeleton.SetSkin("blue");
        }
        else if (color == ElementColor.GREEN)
        {
            skeletonGraphic.Skeleton.SetSkin("green");
        }
        else if (color == ElementColor.ORANGE)
        {
            skeletonGraphic.Skeleton.SetSkin("orange");
        }
        else if (color == ElementColor.PURPLE)
        {
            skeletonGraphic.Skeleton.SetSkin("purple");
        }
        else if (color == ElementColor.RED)
        {
            skeletonGraphic.Skeleton.SetSkin("red");
        }
        else if (color == ElementColor.YELLOW)
        {
            skeletonGraphic.Skeleton.SetSkin("yellow");
        }
    }
}
