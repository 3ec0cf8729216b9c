/*
 * Plays a one-shot Spine animation on track 1 of a world-space skeleton in a repeating cycle.
 * There is a pause between plays, chosen once in Start. CoolDown schedules PlayAnimation after the
 * pause, and each play's Complete event schedules CoolDown again.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpinePlayerWithInterval : MonoBehaviour {
    public string animationName = "animation";
    public int intervalMin = 5;
    public int intervalMax = 10;
    private float interval;
    private SkeletonAnimation skeletonAnimation;

    void Start () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // An int Range excluding its max. The defaults give a pause from 5.00 to 9.99 s.
        interval = (intervalMin * 100f + Random.Range(0, (intervalMax - intervalMin) * 100)) / 100f;
        CoolDown();
    }

    private void PlayAnimation() {
        // Clears every track, not just track 1, before each replay.
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(1, animationName, false).Complete += delegate (TrackEntry entry) {
            Invoke("CoolDown", 0f);
        };
    }

    private void CoolDown() {
        Invoke("PlayAnimation", interval);
    }
}
