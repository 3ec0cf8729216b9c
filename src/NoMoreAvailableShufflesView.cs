/*
 * On the no-more-shuffles popup, both buttons open the level-failed popup: OK hides this popup,
 * while close cancels it.
 */
using UnityEngine;

public class NoMoreAvailableShufflesView : PopupView {
	[Inject]
	public PopupCommand popupCommand { get; set; }

	public void OnOkay()
	{
		popupCommand.Execute(PopupType.LEVEL_FAILED);
		Hide(null);
	}
	
	public void OnClose()
	{
		popupCommand.Execute(PopupType.LEVEL_FAILED);
		OnCancel(null);
	}
}
