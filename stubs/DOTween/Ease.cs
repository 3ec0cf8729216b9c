// Stand-in for DOTween (DG.Tweening.Ease): the eases the game uses; OutQuad is the default.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        OutCubic,
        InOutCubic,
        OutQuart,
        InExpo,
        OutCirc,
        InBack,
        OutBack
    }
}
