// Stand-in for DOTween (DG.Tweening.LogBehaviour): how much DOTween logs.
namespace DG.Tweening
{
    public enum LogBehaviour
    {
        ErrorsOnly
    }
}
