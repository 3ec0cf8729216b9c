// Stand-in for DOTween (DG.Tweening.Tweener): a tween of one value from where it is when the
// tween starts to an end value, eased, over one or more loops.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;

        /// <summary>Sets the value at eased progress t of loop number loop (counted from 0).</summary>
        internal abstract void Apply(int loop, float t);

        internal override void ApplyLoops(int fromLoop, int toLoop, float position, bool complete, bool fireInternal)
        {
            if (TargetGone)
            {
                return;
            }
            if (complete)
            {
                Apply(toLoop - 1, EaseFunctions.Evaluate(ease, 1f));
            }
            else
            {
                Apply(toLoop, EaseFunctions.Evaluate(ease, position / duration));
            }
        }

        internal override void RewindValues()
        {
            if (!TargetGone)
            {
                Apply(0, EaseFunctions.Evaluate(ease, 0f));
            }
        }
    }
}
