/*
 * Connects LoadingView to LoadingViewSubject, observing the subject from registration until
 * removal. On each change it turns the CHANGE, SHOW and HIDE states into a hint sprite change, a
 * show or a hide on the view. Other states are ignored.
 */
using strange.extensions.mediation.impl;

public class LoadingMediator : Mediator, ObserverInterface
{
	[Inject]
    public LoadingView view { get; set; }

	[Inject]
	public LoadingViewSubject loadingViewSubject { get; set; }
	
	public override void OnRegister()
	{
		loadingViewSubject.Attach(this);
	}

	public override void OnRemove()
	{
		loadingViewSubject.Detach(this);
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == loadingViewSubject)
		{
			switch (loadingViewSubject.GetState())
            {
                case LoadingViewSubject.State.CHANGE:
                    view.ChangeHintSprite();
                    break;

				case LoadingViewSubject.State.SHOW:
					view.Show();
					break;

				case LoadingViewSubject.State.HIDE:
					view.Hide();
					break;
			}
		}
	}
}
