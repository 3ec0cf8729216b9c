/*
 * Popup that keeps the callback given to Show and runs it after the base cancel, when the player
 * dismisses it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class TurtleGiftCongratsView : PopupView
{
    private TweenCallback callBack;

    public override void Show(TweenCallback callBack)
    {
        base.Show(null);
        this.callBack = callBack;
    }

    public override void OnCancel()
    {
        base.OnCancel();
        if (callBack != null)
        {
            callBack();
        }
    }
}
