/*
 * Grants three SUPER_COLOR boosters and saves before showing the turtle gift popup, so the save
 * includes the gift. The callback goes to the view's Show, and the popup is pushed for dismissal.
 */
using UnityEngine;
using DG.Tweening;

public class PopupTurtleGiftCommand : PopupCommand
{
	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(TweenCallback callBack)
	{
		TurtleGiftCongratsView turtleGiftCongratsView = fetchPopup(PopupType.TURTLE_GIFT_CONGRATS).GetComponent<TurtleGiftCongratsView>();
		turtleGiftCongratsView.transform.localPosition = new Vector3(turtleGiftCongratsView.transform.localPosition.x, turtleGiftCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

		player.IncreaseBoosterAsset(BoosterType.SUPER_COLOR, 3);
		databaseManager.SaveSelfData();

		turtleGiftCongratsView.Show(callBack);
		popups.Push(turtleGiftCongratsView);
	}
}
