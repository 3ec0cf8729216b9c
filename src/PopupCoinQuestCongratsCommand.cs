using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// Grants the coin quest reward, saves, then shows its popup.
/// </summary>
public class PopupCoinQuestCongratsCommand : PopupCommand {

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(TweenCallback callback = null) {
		CoinQuestCongratsView coinQuestCongratsView = fetchPopup(PopupType.COIN_QUEST_CONGRATS).GetComponent<CoinQuestCongratsView>();
		coinQuestCongratsView.transform.localPosition = new Vector3(coinQuestCongratsView.transform.localPosition.x,
			coinQuestCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

		// Marking the quest rewarded happens before the grant.
		player.SetCoinQuestStatus(CoinQuestStatus.REWARDED);

		player.Gem += 15;
		player.IncreaseBoosterAsset(BoosterType.FOX, 1);
		player.IncreaseBoosterAsset(BoosterType.BIRD, 1);
		player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 1);
		player.IncreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, 1);

		// 1.5h unlimited life
		player.Life = Math.Max(player.Life, 5);
		// The start time is set 1800 s, 0.5 h, in the past, so the life timer sees 0.5 h already
		// elapsed of its 2 h window, leaving 1.5 h.
		player.LifeUnlimitedStartedTime = DateTime.Now.AddSeconds(-1800);
		playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);

		databaseManager.SaveSelfData();

		// The callback runs after saving and before the popup is shown.
		if (callback != null) {
			callback.Invoke();
		}

		coinQuestCongratsView.Show(null);

		popups.Push(coinQuestCongratsView);
	}

}
