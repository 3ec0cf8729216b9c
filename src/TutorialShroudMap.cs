/*
 * A tutorial overlay that pops in with a 0.25 s OutBack scale-up and dismisses itself after 3 s if
 * nothing else does. Dismissing shrinks it over 0.25 s, then destroys it and runs the stored
 * callback.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialShroudMap : MonoBehaviour
{

    private TweenCallback callBack;
    private bool isDismissing = false;

    void Start() {
        DOTween.Sequence().Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
        Invoke("OnDismissed", 3);
    }

    public void SetCallBack(TweenCallback callBack) {
        this.callBack = callBack;
    }

    public void OnDismissed() {
        // Both the timed Invoke and an outside call can reach OnDismissed. This flag keeps the
        // shrink and callback to a single run.
        if (isDismissing) return;
        isDismissing = true;
        DOTween.Sequence().Append(transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack)).AppendCallback(
            delegate {
                Destroy(gameObject);
                if (callBack != null) callBack();
            }
        );
    }
}
