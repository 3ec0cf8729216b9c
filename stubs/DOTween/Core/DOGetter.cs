// Stand-in for DOTween (DG.Tweening.Core.DOGetter<T>): reads the value a tween starts from.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
