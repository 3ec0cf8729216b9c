/*
 * Repeats a one-shot Spine animation on track 1 of this UI skeleton, with a fixed pause between
 * plays. Start picks the pause once and calls CoolDown. CoolDown schedules PlayAnimation after the
 * pause, and each completed play schedules CoolDown again. StopAnimation cancels the pending
 * Invoke and clears track 1.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineGraphicPlayerWithInterval : MonoBehaviour {
    public string animationName = "animation";
    public int intervalMin = 5;
    public int intervalMax = 10;
    private float interval;
    private SkeletonGraphic skeletonGraphic;

    void Start () {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        // Range(0, 500) with int bounds excludes 500. With the defaults 5 and 10 this gives a
        // pause from 5.00 to 9.99 s in 0.01 s steps, fixed for this object's life.
        interval = (intervalMin * 100f + Random.Range(0, (intervalMax - intervalMin) * 100)) / 100f;
        CoolDown();
    }

    private void PlayAnimation() {
        skeletonGraphic.AnimationState.ClearTrack(1);
        skeletonGraphic.AnimationState.SetAnimation(1, animationName, false).Complete += delegate (TrackEntry entry) {
            Invoke("CoolDown", 0f);
        };
    }

    public void StopAnimation() {
        // Cancels every pending Invoke on this component, which breaks the CoolDown/PlayAnimation
        // cycle.
        CancelInvoke();
        skeletonGraphic.AnimationState.ClearTrack(1);
    }

    private void CoolDown() {
        Invoke("PlayAnimation", interval);
    }
}
