/*
 * Variant of the goal view that keeps its icon and sign visible after progress, uses smaller
 * zigzag offsets without mirroring the sign, and pulses only the icon to 112% over 0.25 s before
 * returning in 0.1 s.
 */
using DG.Tweening;
using UnityEngine;

public sealed class GoalViewSign : GoalView {    
    protected override void AdjustOffset() {
        if(transform.GetSiblingIndex() % 2 == 1) {
            tMainChild.localPosition = new Vector3(0f, -9.4f);
        }
        else {
            tMainChild.localPosition = new Vector3(0f, 5.6f);
        }
    }

    public override void FillTheBasket() {
    }

    public override void AnimateTaking(GoalData? goalData = null) {
        Sequence sequence = DOTween.Sequence()
            .Append(image.transform.DOScale(Vector3.one * 1.12f, 0.25f))
            .Append(image.transform.DOScale(Vector3.one, 0.1f));
        
        if(goalData != null) {
            sequence.AppendCallback(() => OnGoalResultChanged(goalData.Value));
        }
    }
}
