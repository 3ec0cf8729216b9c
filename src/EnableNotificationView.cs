/*
 * Asks the player to turn on notifications, and either answer closes the popup. Closing through
 * OnCancel resets the tutorial state to NONE before the base cancel runs.
 */
using strange.extensions.mediation.impl;
using DG.Tweening;

public class EnableNotificationView : PopupView
{
    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }

    [Inject]
    public TutorialSubject tutorialSubject { get; set; }

    public override void OnCancel(TweenCallback callback)
    {
        tutorialSubject.SetState(TutorialSubject.State.NONE);
        base.OnCancel(callback);
    }

    public void OnYes()
    {
        // Yes also switches the notification setting on and notifies the island map before
        // closing.
        SettingsView.SetNotiSwitch(true);
        islandMapSubject.SetState(IslandMapSubject.State.ENABLE_LOCAL_NOTIFICATION);
        OnCancel(null);
    }

    public void OnNo()
    {
        OnCancel(null);
    }
}
