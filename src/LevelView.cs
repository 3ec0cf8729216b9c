/*
 * Root view of a level: it keeps the loading view under its own transform, opens the quit-level
 * popup from the rollback button, replays the level when R is released, and passes level
 * initialization on to the background view when one is assigned.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class LevelView : View {
	[Inject]
	public ModelInterface modelInterface { get; set; }
	[Inject]
	public PopupCommand popupCommand { get; set; }
	public BackgroundView backgroundView;
	public Button LevelRollbackButton; 
	public LoadingView loadingView; 

	protected override void Start ()
	{
		loadingView.transform.SetParent(this.transform);
		base.Start();
	}

	public void OnLevelRollbackButtonClicked()
	{
		popupCommand.Execute(PopupType.QUIT_LEVEL);
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.R)) {
			modelInterface.replayLevel();
		}
	}

	public void onLevelInitialized(MapNumber mapNumber) {
		if (backgroundView != null) {
			backgroundView.onLevelInitialized(mapNumber);
		}
	}
}
