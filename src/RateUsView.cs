/*
 * A rate-us popup that opens the store page (Amazon's when Unity Purchasing reports that store,
 * otherwise the Android market), then closes. Any close also resets the tutorial state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;

public class RateUsView : PopupView
{
    [Inject]
    public TutorialSubject tutorialSubject{ get; set; }

    public override void OnCancel(TweenCallback callback)
    {
        tutorialSubject.SetState(TutorialSubject.State.NONE);
        base.OnCancel(callback);
    }
    public void OnRateUs()
    {
        if ( StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore)
        {
            Application.OpenURL("amzn://apps/android?p=com.valralix.bird.blast");
        }
        else
        {
            Application.OpenURL("market://details?id=com.valralix.bird.blast");
        }
        OnCancel(null);
    }
}
