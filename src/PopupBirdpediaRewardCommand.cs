/*
 * Grants a rescued bird's reward and shows it in a congratulation popup. Execute places the popup
 * by the number of open popups, marks the reward received and flags a level-progress change. It
 * then applies the gems, boosters or lives for indices 1 to 10, sets the birdpedia badge state,
 * saves and pushes the popup. Any other index is still marked, saved and pushed, but gets no
 * reward and no Show call.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBirdpediaRewardCommand : PopupCommand {

	[Inject]
	public IslandMapSubject islandMapSubject { get; set; }

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute(int birdIndex) {
		BirdRewardCongratsView birdRewardCongratsView = fetchPopup(PopupType.BIRD_REWARD_CONGRATS).GetComponent<BirdRewardCongratsView>();
		// Each open popup moves the new one 0.1 further along negative z: with two open, z = -5.0
		// - 0.2 = -5.2.
		birdRewardCongratsView.transform.localPosition = new Vector3(birdRewardCongratsView.transform.localPosition.x,
			birdRewardCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

		// Nothing here checks for an earlier grant, so each call adds the reward again; callers
		// must call once per bird.
		player.SetBirdRewardReceived(birdIndex);
		playerLevelProgress.SetState(PlayerLevelProgress.State.CHANGE);

		birdRewardCongratsView.SetBirdIndex(birdIndex);

		if (birdIndex == 1) {
			// +50 gem
			player.Gem += 50;

			// Show takes icon keys and amount labels as parallel lists, matched by position.
			birdRewardCongratsView.Show(new List<string>() { "gem" }, new List<string>() { "x 50" });
		} else if (birdIndex == 2) {
			// +25 gem, +2 fox
			player.Gem += 25;
			player.IncreaseBoosterAsset(BoosterType.FOX, 2);

			birdRewardCongratsView.Show(new List<string>() { "gem", "fox" }, new List<string>() { "x 25", "x 2" });
		} else if (birdIndex == 3) {
			// +75 gem
			player.Gem += 75;

			birdRewardCongratsView.Show(new List<string>() { "gem" }, new List<string>() { "x 75" });
		} else if (birdIndex == 4) {
			// +2 fox, +2 bird
			player.IncreaseBoosterAsset(BoosterType.FOX, 2);
			player.IncreaseBoosterAsset(BoosterType.BIRD, 2);

			birdRewardCongratsView.Show(new List<string>() { "fox", "bird" }, new List<string>() { "x 2", "x 2" });
		} else if (birdIndex == 5) {
			// +35 gem, +5 heart, 2hr unlimited heart
			player.Gem += 35;
			// Raises lives to at least 5 without lowering them: 2 becomes 5, while 7 stays 7.
			player.Life = Math.Max(player.Life, 5);
			player.LifeUnlimitedStartedTime = DateTime.Now;
			// The 2:00 label is fixed text; the length of the unlimited window is decided by
			// playerLifeTimer from this start time.
			playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);

			birdRewardCongratsView.Show(new List<string>() { "gem", "heart" }, new List<string>() { "x 35", "2:00" });
		} else if (birdIndex == 6) {
			// +1 octopus, +1 rainbow
			player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 1);
			player.IncreaseBoosterAsset(BoosterType.SUPER_COLOR, 1);

			birdRewardCongratsView.Show(new List<string>() { "octopus", "rainbow" }, new List<string>() { "x 1", "x 1" });
		} else if (birdIndex == 7) {
			// +75 gem
			player.Gem += 75;

			birdRewardCongratsView.Show(new List<string>() { "gem" }, new List<string>() { "x 75" });
		} else if (birdIndex == 8) {
			// +2 fox, +2 bird
			player.IncreaseBoosterAsset(BoosterType.FOX, 2);
			player.IncreaseBoosterAsset(BoosterType.BIRD, 2);

			birdRewardCongratsView.Show(new List<string>() { "fox", "bird" }, new List<string>() { "x 2", "x 2" });
		} else if (birdIndex == 9) {
			// +35 gem, +5 heart, 2hr unlimited heart
			player.Gem += 35;
			// Indices 7, 8 and 9 repeat the rewards of 3, 4 and 5.
			player.Life = Math.Max(player.Life, 5);
			player.LifeUnlimitedStartedTime = DateTime.Now;
			playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);

			birdRewardCongratsView.Show(new List<string>() { "gem", "heart" }, new List<string>() { "x 35", "2:00" });
		} else if (birdIndex == 10) {
			// +1 octopus, +2 bird
			player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 1);
			player.IncreaseBoosterAsset(BoosterType.BIRD, 2);

			birdRewardCongratsView.Show(new List<string>() { "octopus", "bird" }, new List<string>() { "x 1", "x 2" });
		}

		islandMapSubject.SetState(IslandMapSubject.State.ACTIVATE_BIRDPEDIA_BADGE);

		// Saving comes after every balance change, so the stored data includes this reward.
		databaseManager.SaveSelfData();

		// The popup is pushed last, so the count used for the next popup's depth includes this
		// one.
		popups.Push(birdRewardCongratsView);
	}

}
