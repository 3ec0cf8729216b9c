/*
 * Checks the map scene's economy flows end to end: gem and life purchases, the life meter, the
 * daily wheel, the coin pot, the coin chest, quests and the coin quest. Each fact writes its saved
 * state to PlayerPrefs through Map before the map starts, registers the popup prefabs it needs,
 * then acts through the map menu and popup views while EngineLoop.Run steps frames. The timed
 * features compare saved times with DateTime.Now, so instead of waiting, MoveClock shifts each
 * saved time listed in clockKeys back, and Elapse pairs that shift with the same span of frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The economy jobs: gems, lives, the daily wheel, quests, the coin chest, the
/// coin pot and the coin quest, each run through the map scene as the program joins itself.
/// </summary>
public class EconomyJobTests
{
	/// <summary>
	/// The map of a player who has beaten the given number of levels, on the island of the next one,
	/// once the island has loaded (it takes a second). set writes more saved state before the program reads it.
	/// </summary>
	private static LevelMapRoot Map(int beaten, Action<GameObject> build = null, Action set = null)
	{
		Game.NewRun();
		// Every beaten level gets score 100 and one star: for beaten = 3 the keys read
		// "100,100,100" and "1,1,1".
		string list = string.Join(",", Enumerable.Repeat("100", beaten));
		PlayerPrefs.SetString("Scores", list);
		PlayerPrefs.SetString("Stars", list.Replace("100", "1"));
		// The next level is beaten + 1, on map 1 up to level 15 and map 2 from 16: beaten 14 gives
		// level 15 on map 1, beaten 15 gives 16 on map 2.
		PlayerPrefs.SetInt("LevelNumber", beaten + 1);
		PlayerPrefs.SetInt("MapNumber", beaten + 1 < 16 ? 1 : 2);
		// set runs after these writes, so it can override them, as the coin-quest fact does with
		// LevelNumber.
		if (set != null)
		{
			set();
		}
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			if (build != null)
			{
				build(canvas);
			}
		});
		EngineLoop.Run(2f);
		return map;
	}

	private static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// MoveClock moves only these saved times; a time key left out of this list does not move with
	/// the clock.
	/// </summary>
	private static readonly string[] clockKeys = { "LifeLastIncreasedTime", "LifeUnlimitedStartedTime", "LastDailyBonusTime", "LastCoinPotTime", "QuestLastAcquisitionTime" };

	/// <summary>A saved time, the given seconds before now.</summary>
	private static void SetAgo(string key, double seconds)
	{
		// The time is stored as DateTime.ToBinary in decimal, the form MoveClock reads back with
		// long.Parse and DateTime.FromBinary.
		PlayerPrefs.SetString(key, DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
	}

	/// <summary>
	/// The wall clock moves on: the saved times move back by as much, which is what DateTime.Now
	/// moving on does to them.
	/// </summary>
	private static void MoveClock(double seconds)
	{
		// Keys not yet saved are skipped; moving by 3600 makes a time saved 5 seconds ago read as
		// 3605 seconds ago.
		foreach (string key in clockKeys.Where(PlayerPrefs.HasKey))
		{
			PlayerPrefs.SetString(key, DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key))).AddSeconds(-seconds).ToBinary().ToString());
		}
	}

	/// <summary>Seconds of frames with the wall clock moving on alongside.</summary>
	private static void Elapse(float seconds)
	{
		// The saved times move before the frames run, so the first of those frames already sees
		// the later clock.
		MoveClock(seconds);
		EngineLoop.Run(seconds);
	}

	/// <summary>
	/// The map scene's quest side panel, with its quest-row prefab and chest animation.
	/// </summary>
	private static QuestsView AddQuests(GameObject canvas)
	{
		QuestItemView row = Game.Prefab("test/quest-item", typeof(QuestItemView)).GetComponent<QuestItemView>();
		row.sprSimpleElements = new Sprite[6];
		row.sprBoosters = new Sprite[5];
		Game.Fill(row);
		QuestsView quests = Game.Add<QuestsView>(canvas);
		// The panel takes the map menu's camera, found with inactive children included, and the
		// chest gets the Spine player whose animation name the quests fact reads.
		quests.mapCamera = canvas.GetComponentInChildren<MapMenuView>(true).mapCamera;
		quests.prefabQuest = row.gameObject;
		quests.sgChest.gameObject.AddComponent<SpineGraphicPlayerWithInterval>();
		return quests;
	}

	[Fact]
	public void GemPurchaseIsDeclinedAndAPaidOneFailsItsReceiptCheck()
	{
		LevelMapRoot map = Map(1);
		// One gem shop item for the 595-gem product at 9.99, bought through the shop's own
		// Purchaser.
		GameObject shop = Game.Prefab("prefab/popups/GEM_SHOP", typeof(GemShopView), typeof(Purchaser));
		GemItemView item = Game.Add<GemItemView>(shop);
		item.purchaser = shop.GetComponent<Purchaser>();
		item.productID = Purchaser.kProductIDCoins595;
		item.amount = 595;
		item.price = 9.99f;
		Game.Prefab("prefab/popups/PURCHASE_FAILED", typeof(PurchaseFailedView));
		IPlayer player = Game.Get<IPlayer>(map);
		Stack<PopupView> popups = Game.Get<Stack<PopupView>>(map);

		// Unpaid, the first attempt fails: the failed popup is on top and the item's busy shroud
		// is hidden again.
		Find<MapMenuView>().OnGemShopClicked();
		EngineLoop.Run(1f);
		GemItemView shown = Find<GemItemView>();
		shown.OnItemSelected();
		EngineLoop.Run(1f);
		Assert.IsType<PurchaseFailedView>(popups.Peek());
		Assert.False(shown.gBusyShroud.activeSelf);

		// With the purchase marked paid, the attempt still ends in the failed popup: no gems are
		// added and lives stay limited.
		UnityPurchasing.SetPaidForTest(true);
		popups.Peek().OnCancel();
		EngineLoop.Run(1f);
		shown.OnItemSelected();
		EngineLoop.Run(1f);
		Assert.IsType<PurchaseFailedView>(popups.Peek());
		Assert.Equal(0, player.Gem);
		Assert.False(player.IsLifeUnlimited);
		Game.NoScriptErrors();
	}

	[Fact]
	public void LivesBoughtWithGemsOrTheGemShopWhenShort()
	{
		// Two lives, 14 gems and a life timer saved as now.
		LevelMapRoot map = Map(1, null, () => { PlayerPrefs.SetInt("Life", 2); PlayerPrefs.SetInt("Gem", 14); SetAgo("LifeLastIncreasedTime", 0); });
		Game.Prefab("prefab/popups/LIFE_SHOP", typeof(LifeShopView));
		Game.Prefab("prefab/popups/GEM_SHOP", typeof(GemShopView));
		Game.Prefab("prefab/popups/PURCHASE_CONGRATS", typeof(PurchaseCongratsView));
		IPlayer player = Game.Get<IPlayer>(map);
		Stack<PopupView> popups = Game.Get<Stack<PopupView>>(map);

		Find<MapMenuView>().OnLifeShopClicked();
		EngineLoop.Run(1f);
		LifeShopView shop = Find<LifeShopView>();
		// Three hearts cost 15 gems; with 14 the gem shop opens and lives and gems stay as they
		// were.
		Assert.Equal("15", shop.textPrice.text);
		shop.OnItemSelected();
		EngineLoop.Run(1f);
		Assert.IsType<GemShopView>(popups.Peek());
		Assert.Equal(2, player.Life);
		Assert.Equal(14, player.Gem);

		// With 20 gems the purchase goes through: 20 − 15 = 5 gems and 2 + 3 = 5 lives.
		player.Gem = 20;
		shop.OnItemSelected();
		EngineLoop.Run(1f);
		Assert.Equal(5, player.Life);
		Assert.Equal(5, player.Gem);
		Assert.IsType<PurchaseCongratsView>(popups.Peek());
		Assert.Equal("You bought 3 Hearts!", ((PurchaseCongratsView)popups.Peek()).txtDescription.text);
		Game.NoScriptErrors();
	}

	[Fact]
	public void LifeMeterCountsDownTheUnlimitedWindowThenTheNextLife()
	{
		LifeMeterView meter = null;
		// Four lives, the last life gained 1790 seconds ago and unlimited lives started 7197
		// seconds ago: 3 seconds of the two-hour (7200 s) window remain, and the checks below
		// place the next life between 1795 and 1801 seconds after the last.
		LevelMapRoot map = Map(1, canvas => meter = Game.Add<LifeMeterView>(canvas), () =>
		{
			PlayerPrefs.SetInt("Life", 4);
			SetAgo("LifeLastIncreasedTime", 1790);
			SetAgo("LifeUnlimitedStartedTime", 7197);
		});
		IPlayer player = Game.Get<IPlayer>(map);
		Assert.True(meter.gInfinity.activeSelf);
		Assert.Equal(string.Empty, meter.txtLifeAmount.text);
		Assert.StartsWith("00:0", meter.txtTime.text);

		// After 5 seconds the window is past (7202 s); the meter shows 4 lives, the add sign and
		// the timer to the next life.
		Elapse(5f);
		Assert.False(player.IsLifeUnlimited);
		Assert.False(meter.gInfinity.activeSelf);
		Assert.True(meter.gAddSign.activeSelf);
		Assert.Equal("4", meter.txtLifeAmount.text);
		Assert.StartsWith("00:0", meter.txtTime.text);

		// Six more seconds put the last life 1801 seconds back: the fifth life arrives and the
		// meter reads FULL.
		Elapse(6f);
		Assert.Equal(5, player.Life);
		Assert.Equal("5", meter.txtLifeAmount.text);
		Assert.Equal("FULL", meter.txtTime.text);
		Game.NoScriptErrors();
	}

	[Fact]
	public void DailyWheelIsLockedBeforeLevel15ThenGivesItsSlotOnceEvery18Hours()
	{
		LevelMapRoot map = Map(14);
		// A fast wheel (speed 200) with the pointer's end straight up at (0, 300).
		DailyBonusView prefab = Game.Prefab("prefab/popups/DAILY_BONUS_WHEEL", typeof(DailyBonusView)).GetComponent<DailyBonusView>();
		prefab.speed = 200f;
		prefab.gWheelPointerEnd.transform.localPosition = new Vector3(0, 300, 0);
		prefab.dailyBonusRewardViews = Enumerable.Range(0, 8).Select(i =>
		{
			DailyBonusRewardView slot = Game.Add<DailyBonusRewardView>(prefab.iWheel.gameObject);
			// Slot i sits 250 units out, each 45 degrees further clockwise from the top: slot 2 at
			// (250, 0), slot 4 at (0, -250).
			slot.gCenter.transform.localPosition = new Vector3(250 * Mathf.Sin(i * 45 * Mathf.Deg2Rad), 250 * Mathf.Cos(i * 45 * Mathf.Deg2Rad), 0);
			return slot;
		}).ToArray();
		Game.Prefab("prefab/popups/PURCHASE_CONGRATS", typeof(PurchaseCongratsView));
		IPlayer player = Game.Get<IPlayer>(map);
		Stack<PopupView> popups = Game.Get<Stack<PopupView>>(map);
		MapMenuView menu = Find<MapMenuView>();

		// With 14 levels beaten the wheel is locked: the timer says Get Level 15 and the stop
		// button is hidden.
		menu.OnDailyBonusClicked();
		EngineLoop.Run(1f);
		DailyBonusView wheel = (DailyBonusView)popups.Peek();
		Assert.Equal("Get Level 15", wheel.txtTimer.text);
		Assert.False(wheel.gStop.activeSelf);
		wheel.OnCancel();
		EngineLoop.Run(1f);

		// A score on level 15 unlocks the wheel on its next opening.
		player.SetScore((LevelNumber)15, 100);
		menu.OnDailyBonusClicked();
		EngineLoop.Run(1f);
		wheel = (DailyBonusView)popups.Peek();
		Assert.True(wheel.gStop.activeSelf);
		wheel.Stop();
		EngineLoop.Run(15f);
		Assert.IsType<PurchaseCongratsView>(popups.Peek());
		// The pointer's slot is read from the wheel's z angle: 90 degrees gives slot 2, and an
		// angle near 360 rounds to 8, which % 8 turns into slot 0.
		int slotAtPointer = (int)Math.Round(wheel.iWheel.transform.eulerAngles.z / 45) % 8;
		// Rewards by slot: gems at 0, 2, 4 and 6, a booster at 1, 3 and 7, and unlimited lives at
		// slot 5.
		int[] gems = { 3, 0, 5, 0, 7, 0, 10, 0 };
		BoosterType[] boosters = { BoosterType.NONE, BoosterType.FOX, BoosterType.NONE, BoosterType.BIRD, BoosterType.NONE, BoosterType.NONE, BoosterType.NONE, BoosterType.OCTOPUS };
		int held;
		Assert.Equal(gems[slotAtPointer], player.Gem);
		Assert.Equal(boosters[slotAtPointer] != BoosterType.NONE, player.HasBoosterAsset(boosters[slotAtPointer], out held));
		Assert.Equal(slotAtPointer == 5, player.IsLifeUnlimited);
		// The next spin is 18 hours away, so the timer starts at 17:59 right after.
		Assert.StartsWith("17:59:", wheel.txtTimer.text);

		popups.Peek().OnCancel();
		wheel.OnCancel();
		EngineLoop.Run(1f);
		menu.OnDailyBonusClicked();
		EngineLoop.Run(1f);
		wheel = (DailyBonusView)popups.Peek();
		Assert.False(wheel.gStop.activeSelf);
		Assert.Equal(0f, wheel.speed);
		// Moving the saved times back 18 hours frees the spin: the stop button shows and the wheel
		// turns.
		MoveClock(18 * 3600);
		EngineLoop.Run(1f);
		Assert.True(wheel.gStop.activeSelf);
		Assert.True(wheel.speed > 0f);
		Game.NoScriptErrors();
	}

	[Fact]
	public void CoinPotGivesOneQuestCoinAnHour()
	{
		LevelMapRoot map = Map(8);
		// The pot's coin gets a Button, whose enabled flag the checks follow.
		Game.Prefab("prefab/popups/COIN_POT", typeof(CoinPotView)).GetComponent<CoinPotView>().gCoin.AddComponent<UnityEngine.UI.Button>();
		IPlayer player = Game.Get<IPlayer>(map);
		MapMenuView menu = Find<MapMenuView>();
		Assert.True(menu.gCoinPotButton.activeSelf);
		Assert.True(menu.gCoinPotBadge.activeSelf);

		menu.OnCoinPotClicked();
		EngineLoop.Run(1f);
		CoinPotView pot = (CoinPotView)Game.Get<Stack<PopupView>>(map).Peek();
		Assert.True(pot.gCoin.activeSelf);
		Assert.Equal("00:00", pot.txtTimer.text);
		// Collecting gives one coin and starts a one-hour wait, read as 59:5 on the popup and on
		// the menu banner.
		pot.Collect();
		EngineLoop.Run(3f);
		Assert.Equal(1, player.Coin);
		Assert.Equal("1", pot.txtCoinMeter.text);
		Assert.False(pot.gCoin.activeSelf);
		Assert.False(pot.gCoin.GetComponent<UnityEngine.UI.Button>().enabled);
		Assert.StartsWith("59:5", pot.txtTimer.text);
		Assert.False(menu.gCoinPotBadge.activeSelf);
		Assert.StartsWith("59:5", menu.txtCoinPotBanner.text);

		// After an hour the coin, its button and the badge are back, and a second collect makes 2.
		MoveClock(3600);
		EngineLoop.Run(1f);
		Assert.True(pot.gCoin.activeSelf);
		Assert.True(pot.gCoin.GetComponent<UnityEngine.UI.Button>().enabled);
		Assert.True(menu.gCoinPotBadge.activeSelf);
		pot.Collect();
		EngineLoop.Run(2f);
		Assert.Equal(2, player.Coin);
		Game.NoScriptErrors();
	}

	[Fact]
	public void CoinChestOpensFrom25QuestCoinsAndGivesTheThreeRewardsItShows()
	{
		QuestsView quests = null;
		// 24 quest coins are saved, one short of the 25 the chest needs.
		LevelMapRoot map = Map(5, canvas => quests = AddQuests(canvas), () => PlayerPrefs.SetInt("QuestCoinAmount", 24));
		CoinChestInfoView prefab = Game.Prefab("prefab/popups/COIN_CHEST_INFO", typeof(CoinChestInfoView)).GetComponent<CoinChestInfoView>();
		prefab.gButtonOpen.AddComponent<UnityEngine.UI.Button>();
		prefab.gButtonOpen.AddComponent<ButtonClickEffect>();
		prefab.sgChest.gameObject.AddComponent<SpineGraphicPlayerWithInterval>();
		// gItems gets ten objects, each the grandparent of an object named by its index, the name
		// that the check on the shown rewards parses.
		prefab.gItems = Enumerable.Range(0, 10).Select(i => Game.Go(Game.Go(Game.Go(prefab.gameObject, "item"), "Icon"), i.ToString()).transform.parent.parent.gameObject).ToArray();
		IPlayer player = Game.Get<IPlayer>(map);
		Stack<PopupView> popups = Game.Get<Stack<PopupView>>(map);

		quests.OnChestClicked();
		EngineLoop.Run(1f);
		Assert.False(((CoinChestInfoView)popups.Peek()).gButtonOpen.GetComponent<UnityEngine.UI.Button>().enabled);
		popups.Peek().OnCancel();
		// One more coin through QuestManager makes 25, and the reopened chest has its button
		// enabled.
		Game.Get<QuestManager>(map).AddCoin(1);
		EngineLoop.Run(1f);

		quests.OnChestClicked();
		EngineLoop.Run(1f);
		CoinChestInfoView chest = (CoinChestInfoView)popups.Peek();
		Assert.True(chest.gButtonOpen.GetComponent<UnityEngine.UI.Button>().enabled);
		chest.OnOpen();
		EngineLoop.Run(3f);
		// Opening takes the coins from 25 to 5 and shows the claim button.
		Assert.Equal(5, player.Coin);
		Assert.True(chest.gButtonClaim.activeSelf);
		// The shown rewards are the indices parsed from the names of the objects under an
		// Icon(Clone); three different ones are expected.
		List<int> shown = chest.GetComponentsInChildren<Transform>(true).Where(t => t.parent.name == "Icon(Clone)").Select(t => int.Parse(t.name)).ToList();
		Assert.Equal(3, shown.Distinct().Count());
		// Rewards by index: gems at 0, 4, 6 and 8, boosters at 1, 3, 7 and 9, unlimited lives at 2
		// or 5; the gem and booster totals must match the sums over the three shown.
		int[] gems = { 3, 0, 0, 0, 5, 0, 7, 0, 10, 0 };
		BoosterType[] boosters = { BoosterType.NONE, BoosterType.FOX, BoosterType.NONE, BoosterType.BIRD, BoosterType.NONE, BoosterType.NONE, BoosterType.NONE, BoosterType.OCTOPUS, BoosterType.NONE, BoosterType.PRE_LEVEL_STRIPE_BOMBS };
		Assert.Equal(shown.Sum(i => gems[i]), player.Gem);
		foreach (BoosterType booster in boosters.Where(b => b != BoosterType.NONE))
		{
			int held;
			player.HasBoosterAsset(booster, out held);
			Assert.Equal(shown.Count(i => boosters[i] == booster), held);
		}
		Assert.Equal(shown.Contains(2) || shown.Contains(5), player.IsLifeUnlimited);
		Game.NoScriptErrors();
	}

	[Fact]
	public void QuestsLoadProgressFromPlayPayQuestCoinsAndANewOneComesAfterFourHours()
	{
		QuestsView quests = null;
		LevelMapRoot map = Map(24, canvas => quests = AddQuests(canvas), () => PlayerPrefs.SetInt("QuestCoinAmount", 47));
		Game.Prefab("prefab/popups/RATE_US", typeof(RateUsView));
		QuestManager manager = Game.Get<QuestManager>(map);
		IPlayer player = Game.Get<IPlayer>(map);
		// The saved quest coins show on the panel, and the chest jiggles, from the start.
		Assert.Equal("47", quests.txtCoinAmount.text);
		Assert.Equal("Idle Jiggle", quests.sgChest.GetComponent<SpineGraphicPlayerWithInterval>().animationName);
		// Past level 8 and with no hunter level ahead, the first quests are passing level 25 and a colour to collect.
		Assert.Equal(2, quests.gContent.GetComponentsInChildren<QuestItemView>().Length);
		QuestReachLevel reach = manager.GetQuestList().OfType<QuestReachLevel>().Single();
		QuestCollectElement collect = manager.GetQuestList().OfType<QuestCollectElement>().Single();
		int colour = collect.GetElementDescriptor().color;

		// Level 25's row of that colour (row 0 holds colour 1) makes three of it with its third and fourth piece swapped.
		MatchGameRoot match = Game.StartLevel(map, 25);
		EngineLoop.Run(3f);
		Grid grid = Game.Get<Grid>(match);
		// For colour 3 the swap is (2,2) with (2,3).
		Assert.True(Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(colour - 1, 2).Token, grid.getElement(colour - 1, 3).Token)));
		EngineLoop.Run(6f);
		Assert.True(collect.GetCurrentAmount() >= 3);

		// What a win leaves (the level's score and stars, the level beaten), then the return to the map.
		player.SetScore((LevelNumber)25, 500);
		player.SetStars((LevelNumber)25, 1);
		player.SuccessfullyBeatLastLevel = true;
		// The rollback returns to the map, where the reach-level quest's row offers its collect
		// button and the menu's quest badge is up.
		Game.Get<LevelRollbackCommand>(match).Execute();
		EngineLoop.Run(3f);
		QuestItemView row = quests.gContent.GetComponentsInChildren<QuestItemView>().Single(r => r.GetQuestIndex() == reach.GetQuestIndex());
		Assert.True(row.gButtonCollect.activeSelf);
		Assert.True(Find<MapMenuView>().gQuestBadge.activeSelf);
		// Collecting pays one coin, 47 to 48, and drops the quest, leaving only the colour quest.
		row.OnCollect();
		EngineLoop.Run(2f);
		Assert.Equal(48, player.Coin);
		Assert.Equal(new QuestAbstract[] { collect }, manager.GetQuestList());
		Assert.Single(quests.gContent.GetComponentsInChildren<QuestItemView>());

		// Moving the saved times back four hours brings a new quest, and the panel shows two rows
		// again.
		MoveClock(4 * 3600);
		EngineLoop.Run(1.5f);
		Assert.Equal(2, manager.GetQuestList().Count);
		Assert.Equal(2, quests.gContent.GetComponentsInChildren<QuestItemView>().Length);
		Game.NoScriptErrors();
	}

	[Fact]
	public void CoinQuestMarksItsLevelsCollectsOnAWinAndRewardsTheFullSet()
	{
		// A player who has beaten level 24, viewing level 20, with the coins of levels 11 to 24 of the coin quest collected.
		LevelMapRoot map = Map(24, null, () =>
		{
			CoinQuest saved = new CoinQuest { status = CoinQuestStatus.AVAILABLE };
			// Range(11, 15) gives levels 11 to 25, and each is marked collected except 25.
			saved.levels = Enumerable.Range(11, 15).Select(level => (LevelNumber)level).ToList();
			saved.collects = saved.levels.Select(level => (int)level < 25).ToList();
			saved.SaveToPlayerPrefs();
			// This write comes after Map's own LevelNumber write, so the player views level 20.
			PlayerPrefs.SetInt("LevelNumber", 20);
		});
		Game.Prefab("prefab/popups/COIN_QUEST_INFO", typeof(CoinQuestInfoView));
		Game.Prefab("prefab/popups/COIN_QUEST_CONGRATS", typeof(CoinQuestCongratsView));
		Game.Prefab("prefab/popups/RATE_US", typeof(RateUsView));
		IPlayer player = Game.Get<IPlayer>(map);
		IslandMapView island = Find<IslandMapView>();
		MapMenuView menu = Find<MapMenuView>();
		// Only level 25, not yet collected, carries a candy cane on its icon.
		Assert.True(island.GetLevelIconView((LevelNumber)25).levelIconChildView.gCandyCane != null);
		Assert.True(island.GetLevelIconView((LevelNumber)24).levelIconChildView.gCandyCane == null);
		Assert.Equal("14 / 15", menu.txtCoinProgress.text);

		menu.OnCoinQuestClicked();
		EngineLoop.Run(1f);
		CoinQuestInfoView info = (CoinQuestInfoView)Game.Get<Stack<PopupView>>(map).Peek();
		Assert.Equal("14 / 15", info.txtLevelProress.text);
		info.OnLetsGo();
		EngineLoop.Run(2f);
		Assert.Equal(25, (int)player.LevelNumber);

		// What a win of level 25 leaves, then the command the return to the map runs.
		player.SetLastPlayedLevelNumber((LevelNumber)25);
		player.SetScore((LevelNumber)25, 500);
		player.SetStars((LevelNumber)25, 1);
		player.SuccessfullyBeatLastLevel = true;
		// NextActionCommand collects level 25's coin: progress reads 15 / 15 and the cane is gone.
		Game.Get<NextActionCommand>(map).Execute();
		EngineLoop.Run(3f);
		Assert.Equal("15 / 15", menu.txtCoinProgress.text);
		Assert.True(island.GetLevelIconView((LevelNumber)25).levelIconChildView.gCandyCane == null);

		// With all 15 collected, the click shows the congratulations and gives the rewards: 15
		// gems, one each of four boosters and unlimited lives.
		menu.OnCoinQuestClicked();
		EngineLoop.Run(1f);
		Assert.IsType<CoinQuestCongratsView>(Game.Get<Stack<PopupView>>(map).Peek());
		Assert.Equal(CoinQuestStatus.REWARDED, player.coinQuest.status);
		Assert.Equal(15, player.Gem);
		foreach (BoosterType booster in new[] { BoosterType.FOX, BoosterType.BIRD, BoosterType.OCTOPUS, BoosterType.PRE_LEVEL_STRIPE_BOMBS })
		{
			int held;
			Assert.True(player.HasBoosterAsset(booster, out held) && held == 1);
		}
		Assert.True(player.IsLifeUnlimited);
		// Of the two-hour window, an hour and a half is left.
		Assert.InRange((player.LifeUnlimitedStartedTime.AddHours(2) - DateTime.Now).TotalMinutes, 89, 90);
		// Once rewarded, the progress meter is hidden.
		Assert.False(menu.gCoinProgressMeter.activeSelf);
		Game.NoScriptErrors();
	}
}
