/*
 * Runs an idle loop of Spine clips for a turtle element and moves its skeleton in and out of the
 * water cover mask. Start begins a chain of Invoke calls. Each step picks a blink or a hide with
 * even odds and schedules it 7 to 11.9 seconds later. A hide plays the go-in clip and schedules
 * the pop-out clip after another such delay, and then the choice repeats.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public sealed class ElementTurtleView : ElementViewAbstract
{
    enum SpineAnimation
    {
        IDLE,
        BLINK,
        GO_IN,
        POP_OUT
    }

    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    #region Unity lifecycle
    protected override void Start()
    {
        base.Start();

        DecideAndPlayNextAnimation();
    }
    #endregion

    #region Animating
    void DecideAndPlayNextAnimation()
    {
        // Range(0, 100) < 50 holds for 50 of 100 outcomes. Integer Range(0, 50) yields 0 to 49, so
        // each delay is 7.0 to 11.9 seconds. Invoke finds Blink, Hide and ReverseHide by name, so
        // renaming them breaks the chain.
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            Invoke("Blink", 7f + UnityEngine.Random.Range(0, 50) / 10f);
        }
        else
        {
            Invoke("Hide", 7f + UnityEngine.Random.Range(0, 50) / 10f);
        }
    }

    void Blink()
    {
        PlayAnimation(SpineAnimation.BLINK);
        DecideAndPlayNextAnimation();
    }

    void Hide()
    {
        PlayAnimation(SpineAnimation.GO_IN);
        Invoke("ReverseHide", 7f + UnityEngine.Random.Range(0, 50) / 10f);
    }

    void ReverseHide()
    {
        PlayAnimation(SpineAnimation.POP_OUT);
        DecideAndPlayNextAnimation();
    }

    void PlayAnimation(SpineAnimation sAnim)
    {
        // Plays on track 0 without looping and replaces whatever clip is on that track. Does
        // nothing when no skeleton is assigned.
        if (skeletonGraphic != null)
            skeletonGraphic.AnimationState.SetAnimation(0, GetAnimationName(sAnim), false);
    }

    string GetAnimationName(SpineAnimation sAnim)
    {
        // Maps each value to a clip name in the skeleton data; an unmatched value gives an empty
        // string.
        if (sAnim == SpineAnimation.BLINK)
        {
            return "Out Blink";
        }
        else if (sAnim == SpineAnimation.GO_IN)
        {
            return "Go In";
        }
        else if (sAnim == SpineAnimation.IDLE)
        {
            return "Out Idle";
        }
        else if (sAnim == SpineAnimation.POP_OUT)
        {
            return "Pop Out";
        }
        else
        {
            return string.Empty;
        }

    }

    float GetAnimationLength(SpineAnimation sAnim)
    {
        float animationLength = 0;

        if (skeletonGraphic != null)
        {
            var animations = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).animations.Items;

            for (int i = 0; i < animations.Length; ++i)
            {
                if (animations[i].Name == GetAnimationName(sAnim))
                {
                    animationLength = animations[i].Duration;
                    break;
                }
            }
        }

        return animationLength;
    }
    #endregion

    #region Water cover animation
    protected override void showWaterCover()
    {
        base.showWaterCover();

        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            // The skeleton moves under WaterCoverMask as its first child, so it draws behind the
            // mask's other children. hideWaterCover puts it back under this view, again as the
            // first child.
            skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }

    protected override void hideWaterCover()
    {
        base.hideWaterCover();

        if (WaterCoverMask != null && skeletonGraphic != null)
        {
            skeletonGraphic.transform.SetParent(this.transform);
            skeletonGraphic.transform.SetAsFirstSibling();
        }
    }
    #endregion
}
