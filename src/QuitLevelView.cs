/*
 * Quit-level confirmation popup. Resume simply hides it. Quit shows the loading screen, runs the
 * level escape command, sets this canvas's sorting order to 6, and cancels the popup with the
 * level rollback as the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuitLevelView : PopupView {
	[Inject]
	public ModelInterface modelInterface { get; set; }

	[Inject]
	public LoadingViewSubject loadingViewSubject { get; set; }

	[Inject]
	public LevelEscapeCommand levelEscapeCommand { get; set; }

	public void OnResume()
	{
		Hide(null);
	}
	
	public void OnQuit()
	{
		LoadingView.DisableStars();
		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		levelEscapeCommand.Execute();
		Canvas canvas = GetComponent<Canvas>();
		canvas.sortingOrder = 6;
		OnCancel(RollbackLevel);
	}

	public void RollbackLevel()
	{
		modelInterface.rollbackLevel();
	}
}
