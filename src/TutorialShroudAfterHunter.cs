/*
 * A tutorial overlay that removes itself and then runs a stored callback when dismissed.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialShroudAfterHunter : MonoBehaviour {

    private TweenCallback callBack;

	public void SetCallBack(TweenCallback callBack) {
        this.callBack = callBack;
    }

    public void OnDismissed() {
        // Destroy takes effect at the end of the frame, so the callback still runs afterward.
        Destroy(gameObject);
        if (callBack != null) callBack();
    }
}
