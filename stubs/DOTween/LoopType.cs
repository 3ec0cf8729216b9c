// Stand-in for DOTween (DG.Tweening.LoopType): Restart plays each loop from the start values,
// Incremental adds the change of one loop at each new loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Incremental
    }
}
