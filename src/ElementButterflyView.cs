/*
 * Butterfly element with a colour skin and an idle loop that starts after a random delay. While it
 * moves, it plays a trimmed "fly up" clip and is brought to the front of its siblings, then idles
 * again when the clip ends. On destruction it does not vanish in place: it reports the action
 * finished, draws above other UI, and flies off along four chained half-second tween legs before
 * deleting itself from the grid.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

/// <summary>
/// The attribute makes Unity add a SkeletonGraphic if one is missing; the field below still has to
/// be assigned for any code here to work.
/// </summary>
[RequireComponent(typeof(SkeletonGraphic))]
public sealed class ElementButterflyView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    public ElementButterflyView() : base()
    {
    }

    protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        // The track is cleared so "fly up" starts fresh. AnimationStart = 0.9 skips the first 0.9
        // s of the clip.
        skeletonGraphic.AnimationState.ClearTrack(0);
        TrackEntry track = skeletonGraphic.AnimationState.SetAnimation(0, "fly up", false);
        if (track != null)
        {
            track.AnimationStart = 0.9f;
            track.Complete += delegate (TrackEntry trackEntry)
            {
                // Returns to idle once the trimmed flight clip completes.
                StartIdle();
            };
        }

        base.OnBeginMoving(sequence, isWaterTrack);
        // Moved to the last sibling so the butterfly is drawn above the other elements under the
        // same parent while it moves.
        gameObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Empty override, so the base end-of-move jump is not run for this element.
    /// </summary>
    protected override void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    {
    }
    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        SetColor((ElementColor)elementData.color);
        StartIdle();
    }

    private void StartIdle()
    {
        StartCoroutine(Idle());
    }

    private IEnumerator Idle()
    {
        // The random 0–0.5 s wait keeps butterflies that start idling together from flapping in
        // step.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));
        if (skeletonGraphic != null)
        {
            TrackEntry track = skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
            if (track != null)
            {
                track.AnimationStart = 0.0f;
            }
        }
    }

    /// <summary>
    /// Picks the skin from the colour; a colour with no branch leaves the current skin.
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

    public override void startFlyingAway()
    {
        // The action is reported finished before the flight begins, not when it ends.
        modelInterface.elementActionFinish(Token);
        skeletonGraphic.AnimationState.ClearTrack(0);
        skeletonGraphic.AnimationState.SetAnimation(0, "fly away", true);

        // A Canvas with overrideSorting and order 5 draws the skeleton above neighbours that have
        // no such override; it is destroyed when the flight ends.
        Canvas canvas = skeletonGraphic.gameObject.AddComponent<UnityEngine.Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 5;

        // The horizontal swing heads toward the centre. With Screen.height 1000 and x = 50, the
        // swing is −150 and the rise is 200. The four legs move x by −75, −75, +75, +75, a net of
        // 0, and y by 50, 50, 70, 70, a net of 240, over 2 s in total.
        float flyingDistanceX = Screen.height * (transform.localPosition.x >= 0.0f ? -0.15f : 0.15f);
        float flyingDistanceY = Screen.height * 0.2f;

        DOTween.Sequence()
                    .Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f)
                        .SetEase(Ease.InSine))
                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f)
                        .SetEase(Ease.OutSine))
                    .AppendCallback(() => {
                    // Each later leg is built inside the previous leg's callback, so its targets
                    // are computed from where the transform actually ended up.
                    DOTween.Sequence()
                    .Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f)
                        .SetEase(Ease.OutSine))
                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f)
                        .SetEase(Ease.InSine))
                    .AppendCallback(() => {
                    DOTween.Sequence()
                    .Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f)
                        .SetEase(Ease.InSine))
                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f)
                        .SetEase(Ease.OutSine))
                    .AppendCallback(() => {
                    DOTween.Sequence()
                    .Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f)
                        .SetEase(Ease.OutSine))
                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f)
                        .SetEase(Ease.InSine))
                    .AppendCallback(() => {
                        // The sorting canvas is removed before the grid deletes this view.
                        Destroy(canvas);
                        gridView.DeleteElement(this);
                    });
                    });
                    });
                    });
    }

    public override void startDestroying()
    {
        startFlyingAway();
    }
}
