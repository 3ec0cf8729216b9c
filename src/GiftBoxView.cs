/*
 * Gift box Spine animation loop. Boxes already opened hide at start. Unlocked boxes play Shake
 * every 2 s, and locked boxes Jiggle after a random 5 to 14.9 s, since Random.Range(0, 100) yields
 * 0–99. Animate re-reads isUnlocked and reschedules itself with Invoke until AnimateOpen cancels
 * it, plays Open and calls ShowGetRewardPopup 1.1 s later.
 */
using Spine.Unity;

using strange.extensions.mediation.impl;

using UnityEngine;

public class GiftBoxView : View
{
    public bool isUnlocked = false;
    public bool isOpened = false;

    SkeletonGraphic skeletonGraphic;

    [Inject]
    public PopupBirdpediaRewardCommand popupBirdpediaRewardCommand { get; set; }
    
    protected override void Start()
    {
        base.Start();

        skeletonGraphic = GetComponent<SkeletonGraphic>();

        if (isOpened) {
            gameObject.SetActive(false);
        } else {
            if (isUnlocked) {
                Invoke("Animate", 2);
            } else {
                Invoke("Animate", 5 + Random.Range(0, 100) * 0.1f);
            }
        }
    }

    void Animate () {
        if (isUnlocked) {
            skeletonGraphic.AnimationState.SetAnimation(0, "Shake", false);
            Invoke("Animate", 2);
        } else {
            skeletonGraphic.AnimationState.SetAnimation(0, "Jiggle", false);
            Invoke("Animate", 5 + Random.Range(0, 100) * 0.1f);
        }
    }

    public void AnimateOpen () {
        CancelInvoke();
        skeletonGraphic.AnimationState.SetAnimation(0, "Open", false);
        Invoke("ShowGetRewardPopup", 1.1f);
    }

    void ShowGetRewardPopup () {
    }
}
