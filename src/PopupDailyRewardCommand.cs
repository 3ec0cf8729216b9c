/*
 * Grants a daily wheel reward by slot index, shows it in a purchase congrats popup, records the
 * bonus time, saves player data and notifies observers.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PopupDailyRewardCommand : PopupCommand
{
	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(int index)
	{
		PurchaseCongratsView purchaseCongratsView = fetchPopup(PopupType.PURCHASE_CONGRATS).GetComponent<PurchaseCongratsView>();
		purchaseCongratsView.transform.localPosition = new Vector3(purchaseCongratsView.transform.localPosition.x, purchaseCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
		string txt = string.Empty;

		// Slots 0 to 7 each grant one reward. Any other index grants nothing and shows no message,
		// but the bonus time is still stamped, the data saved and the popup pushed.
		if (index == 0)
		{
			player.Gem += 3;
			txt = "You've got 3 gems!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Gem", txt);
		}
		else if (index == 1)
		{
			player.IncreaseBoosterAsset(BoosterType.FOX, 1);
			txt = "You've got 1 fox booster!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Fox", txt);
		}
		else if (index == 2)
		{
			player.Gem += 5;
			txt = "You've got 5 gems!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Gem", txt);
		}
		else if (index == 3)
		{
			player.IncreaseBoosterAsset(BoosterType.BIRD, 1);
			txt = "You've got 1 bird booster!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Bird", txt);
		}
		else if (index == 4)
		{
			player.Gem += 7;
			txt = "You've got 7 gems!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Gem", txt);
		}
		else if (index == 5)
		{
			// Lives rise to at least 5, and the unlimited-life start time is set 5400 seconds in
			// the past before the life timer is ticked with it.
			player.Life = Math.Max(player.Life, 5);
			player.LifeUnlimitedStartedTime = DateTime.Now.AddSeconds(-5400);
			playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);

			txt = "You've got 30 minutes unlimited lives!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Unlimited", txt);
		}
		else if (index == 6)
		{
			player.Gem += 10;
			txt = "You've got 10 gems!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Gem", txt);
		}
		else if (index == 7)
		{
			player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 1);
			txt = "You've got 1 octopus booster!";
			purchaseCongratsView.ShowDailyWheelRewardCongrats("Octopus", txt);
		}

		player.LastDailyBonusTime = DateTime.Now;

		// The reward is applied before this save, so the uploaded snapshot includes it. Notify
		// runs last, after the popup is on the stack.
		databaseManager.SaveSelfData();

		popups.Push(purchaseCongratsView);
		Notify();
	}
}
