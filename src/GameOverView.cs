/*
 * Game-over popup whose cancel rolls the level back through the model before the base popup's
 * cancel handling runs.
 */
using DG.Tweening;
using UnityEngine;
 
public class GameOverView : PopupView
{
    #region Properties
    [Inject]
    public ModelInterface modelInterface { get; set; }
    #endregion
    #region Events
    public void OnRetry()
    {
        Debug.Log("Please implement me - RETRY");

        Hide(null);
    }

    public override void OnCancel(TweenCallback callback)
    {
        modelInterface.rollbackLevel();

        base.OnCancel(callback);
    }
    #endregion
}
