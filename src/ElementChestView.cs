/*
 * Spine chest that animates on every change. At charge 0 it plays an eyes clip; at any other
 * charge it opens, idles open and closes. When it gives items to a goal, it spawns an item object
 * above itself, pops it in and lifts it, then sends it along a quadratic Bézier path to the goal
 * view and destroys it on arrival. While the water cover is shown, the skeleton is moved under the
 * cover mask.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class ElementChestView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    public GameObject stuffPrefab;

    public ElementChestView() : base()
    {
    }

    public override void onChanged(ElementData elementData)
    {
        // All tracks are cleared so a chain still running from an earlier change cannot carry on
        // over the new clip.
        skeletonGraphic.AnimationState.ClearTracks();
        if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Open Eyes", false);
        }
        else
        {
            // The chain runs Open → Open Idle → Close, and each step starts when the previous one
            // completes.
            skeletonGraphic.AnimationState.SetAnimation(0, "Open", false).Complete += (TrackEntry a) => {
                skeletonGraphic.AnimationState.SetAnimation(0, "Open Idle", false).Complete += (TrackEntry b) => {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close", false);
                };
            };
        }

        base.onChanged(elementData);
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        GameObject stuff = Instantiate(stuffPrefab, transform.parent);
        // The item takes the chest's local position under the same parent, then is shifted 0.5
        // world units up and starts at scale 0.
        stuff.transform.localPosition = transform.localPosition;
        stuff.transform.position += new Vector3(0.0f, 0.5f);
        stuff.transform.localScale = Vector3.zero;
        // After 0.2 s, the item rises 0.2 units over 0.5 s while scaling to full size over 0.25 s
        // with an overshoot ease.
        DOTween.Sequence()
            .SetDelay(0.2f)
            .Append(stuff.transform.DOMoveY(stuff.transform.position.y + 0.2f, 0.5f))
            .Join(stuff.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack))
            .AppendCallback(delegate () {
                // The coroutine runs on this chest; its completion callback destroys the item.
                StartCoroutine(FlyToObjectAfterBeingCollected(stuff, goalView, goalData, BezierType.QUADRATIC, 0.0f, delegate () {
                    Destroy(stuff);
                }));
                // The action is reported finished as soon as the item starts flying, not when it
                // reaches the goal.
                modelInterface.elementActionFinish(Token);
            });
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
}
