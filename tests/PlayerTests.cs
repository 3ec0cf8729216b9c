/*
 * Tests Player outside any scene: each test gets its own data folder and a reset engine, then a
 * binder builds the player with its gem, life, timer and booster subjects as singletons. A
 * recorder logs what a subject shows when it notifies. The tests cover life regeneration and its
 * cap, unlimited lives, gem and booster notifications, keeping only better scores and stars,
 * island and bird data, and reading saved values back after a reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using strange.extensions.injector.impl;
using Xunit;

public class PlayerTests
{
	private sealed class Recorder : ObserverInterface
	{
		public readonly List<string> seen = new List<string>();
		public Func<string> read;
		public void Update(ObservationSubjectInterface subject) { seen.Add(read()); }
	}

	private static void FreshEngine()
	{
		// A new folder name from a fresh GUID under the temp path means values saved by one test
		// are never read by another, so every test starts from defaults such as five lives.
		Environment.SetEnvironmentVariable("MATCHGAME_DATA", Path.Combine(Path.GetTempPath(), "matchgame-" + Guid.NewGuid().ToString("N")));
		EngineLoop.Reset();
	}

	/// <summary>
	/// The player and its subjects bound as singletons, as the map context binds them.
	/// </summary>
	private static Player NewPlayer()
	{
		// Singleton bindings make the player and its subjects share one instance of each within
		// this binder; a new binder after a reset builds fresh ones that must load their state
		// from saved data.
		InjectionBinder binder = new InjectionBinder();
		binder.Bind<PlayerGems>().ToSingleton();
		binder.Bind<PlayerLife>().ToSingleton();
		binder.Bind<PlayerLifeTimer>().ToSingleton();
		binder.Bind<PlayerBoosterAsset>().ToSingleton();
		binder.Bind<IPlayer>().To<Player>().ToSingleton();
		return (Player)binder.GetInstance<IPlayer>();
	}

	/// <summary>
	/// What PopupCommand does with a finished level before it shows LEVEL_COMPLETED.
	/// </summary>
	private static void CompleteLevel(IPlayer player, int score, int stars)
	{
		player.LastPlayedScore = score;
		player.LastPlayedStars = stars;
		int oldScore = player.GetScore(player.LevelNumber);
		// Score and stars are compared with the stored best separately, so a run with a lower
		// score but more stars still raises the stars.
		if (player.LastPlayedScore > oldScore)
		{
			player.SetScore(player.LevelNumber, player.LastPlayedScore);
		}
		int oldStars = player.GetStars(player.LevelNumber);
		if (player.LastPlayedStars > oldStars)
		{
			player.SetStars(player.LevelNumber, player.LastPlayedStars);
		}
	}

	[Fact]
	public void LivesComeBackOneEvery1800SecondsUpToFive()
	{
		FreshEngine();
		Player player = NewPlayer();
		Assert.Equal(5, player.Life);

		player.DecreaseLife();
		player.DecreaseLife();
		player.DecreaseLife();
		Assert.Equal(2, player.Life);
		Assert.Equal(2, player.playerLife.GetCount());

		// 3700 s later: two lives, and the next one counts from the second.
		DateTime started = DateTime.Now.AddSeconds(-3700);
		// 3700 s at 1800 s per life gives two lives (2 to 4) with 100 s left over, so the
		// last-increased time moves forward only 3600 s and the leftover counts toward the next
		// life.
		player.LifeLastIncreasedTime = started;
		player.RefreshLife(false);
		Assert.Equal(4, player.Life);
		Assert.Equal(started.AddSeconds(3600), player.LifeLastIncreasedTime);

		// A countdown that ran out (the life meter stops the timer) grants the life and ticks again.
		player.LifeLastIncreasedTime = DateTime.Now.AddHours(-10);
		// Stopping the timer grants the pending life (4 to 5) and the timer is back in START,
		// reporting five.
		player.playerLifeTimer.Stop();
		Assert.Equal(5, player.Life);
		Assert.Equal(PlayerLifeTimer.State.START, player.playerLifeTimer.GetState());
		Assert.Equal(5, player.playerLifeTimer.GetLife());

		// At five lives, adding three leaves five: the count is capped.
		player.AddLife(3);
		Assert.Equal(5, player.Life);
	}

	[Fact]
	public void UnlimitedLivesLastTwoHours()
	{
		FreshEngine();
		Player player = NewPlayer();
		player.DecreaseLife();
		player.DecreaseLife();

		player.StartUnlimitedLives();
		Assert.True(player.IsLifeUnlimited);
		Assert.Equal(5, player.Life);
		// While unlimited, the timer reports int.MaxValue and DecreaseLife leaves the count at
		// five.
		Assert.Equal(int.MaxValue, player.playerLifeTimer.GetLife());
		player.DecreaseLife();
		Assert.Equal(5, player.Life);

		// 7201 s is one second past two hours, so the unlimited period has ended; after
		// RefreshLife the timer reports five again and a life can be lost.
		player.LifeUnlimitedStartedTime = DateTime.Now.AddSeconds(-7201);
		Assert.False(player.IsLifeUnlimited);
		player.RefreshLife();
		Assert.Equal(5, player.playerLifeTimer.GetLife());
		player.DecreaseLife();
		Assert.Equal(4, player.Life);
	}

	[Fact]
	public void GemsAndBoostersAreHeardByTheirSubjects()
	{
		FreshEngine();
		Player player = NewPlayer();
		// Each entry is read at notification time, so it pairs the amount before the change with
		// the amount after.
		Recorder gems = new Recorder { read = () => player.playerGems.GetPreviousAmount() + ">" + player.playerGems.GetAmount() };
		Recorder boosters = new Recorder { read = () => player.playerBoosterAsset.GetBoosterType() + "=" + player.playerBoosterAsset.GetAmount() };
		player.playerGems.Attach(gems);
		player.playerBoosterAsset.Attach(boosters);

		// As GemPurchaseCommand adds a pack.
		player.Gem += 55;
		player.Gem -= 10;
		// Gems start at 0 here, so adding 55 then taking 10 logs 0>55 and then 55>45.
		Assert.Equal(new[] { "0>55", "55>45" }, gems.seen);

		player.IncreaseBoosterAsset(BoosterType.FOX, 2);
		player.DecreaseBoosterAsset(BoosterType.FOX);
		player.IncreaseBoosterAsset(BoosterType.BIRD);
		// Each increase or decrease notifies with the booster it changed and that booster's amount
		// afterwards.
		Assert.Equal(new[] { "FOX=2", "FOX=1", "BIRD=1" }, boosters.seen);
		int amount;
		Assert.True(player.HasBoosterAsset(BoosterType.FOX, out amount));
		Assert.Equal(1, amount);
		Assert.False(player.HasBoosterAsset(BoosterType.OCTOPUS, out amount));
		// A booster never given reports false with an amount of 0.
		Assert.Equal(0, amount);
	}

	[Fact]
	public void ScoresAndStarsAreKeptOnlyWhenBetterAndOpenTheNextLevel()
	{
		FreshEngine();
		Player player = NewPlayer();
		Assert.False(player.IsLevelLocked((LevelNumber)1));
		Assert.True(player.IsLevelLocked((LevelNumber)2));
		// A level with no stored score reads -1, and only level 1 is open at the start.
		Assert.Equal(-1, player.GetScore((LevelNumber)1));

		player.LevelNumber = (LevelNumber)1;
		CompleteLevel(player, 1000, 2);
		CompleteLevel(player, 500, 3);
		Assert.Equal(1000, player.GetScore((LevelNumber)1));
		Assert.Equal(3, player.GetStars((LevelNumber)1));
		// Both completions were for level 1, so the score list still holds one entry; a score on
		// level 1 opens level 2 but not level 3.
		Assert.Single(player.GetScoreList());
		Assert.False(player.IsLevelLocked((LevelNumber)2));
		Assert.True(player.IsLevelLocked((LevelNumber)3));
		Assert.Equal(3, player.GetCurrentStarsOnTheIsland(MapNumber.ONE));
	}

	[Fact]
	public void IslandsAndBirdsComeFromTheirDataFiles()
	{
		FreshEngine();
		Player player = NewPlayer();
		List<Island> islands = player.GetIslands();
		Assert.Equal(ViewConstant.ISLAND_COUNT, islands.Count);
		for (int i = 0; i < islands.Count; i++)
		{
			Assert.Equal(i + 1, islands[i].Data.island);
			// Islands are numbered from 1 and contiguous: the first starts at level 1 and each
			// later one starts one level past the previous island's end.
			Assert.Equal(i == 0 ? 1 : islands[i - 1].EndingLevel + 1, islands[i].StartingLevel);
		}
		// Bird n is found on island n + 1 and rescued at a level inside it, so the next level is
		// played on the same island, where the bird is then freed.
		Assert.Equal(ViewConstant.BIRD_RESCUE_LEVELS.Length, player.GetBirds().Count);
		for (int n = 1; n <= player.GetBirds().Count; n++)
		{
			Assert.InRange(ViewConstant.BIRD_RESCUE_LEVELS[n - 1], islands[n].StartingLevel, islands[n].EndingLevel - 1);
		}
		Assert.Equal(1, player.GetCurrentProgressBird().Data.index);
		// Once bird 1's reward is received, the current progress bird moves on to index 2.
		player.SetBirdRewardReceived(1);
		Assert.Equal(2, player.GetCurrentProgressBird().Data.index);
	}

	[Fact]
	public void WhatWasSavedIsThereForANewPlayer()
	{
		FreshEngine();
		Player player = NewPlayer();
		player.Gem = 42;
		player.Coin = 7;
		player.DecreaseLife();
		player.SetBoosterAsset(BoosterType.OCTOPUS, 3);
		player.LevelNumber = (LevelNumber)2;
		player.MapNumber = (MapNumber)2;
		player.SetScore((LevelNumber)1, 900);
		player.SetStars((LevelNumber)1, 1);
		// The flag is saved for level number 2 - 10000 itself; level 2 stays unviewed, as checked
		// after the reset.
		player.SetTutorialViewed((LevelNumber)(2 - 10000));
		player.SetBirdRewardReceived(3);
		player.LastDailyBonusTime = DateTime.Now;
		player.coinQuest.SetCollectPlayerPrefs((LevelNumber)11);
		player.SetCoinQuestStatus(CoinQuestStatus.REWARDED);
		DateTime lifeTime = player.LifeLastIncreasedTime;

		// A new start: the engine forgets what it held and reads the PlayerPrefs file again.
		EngineLoop.Reset();
		Player again = NewPlayer();
		Assert.Equal(42, again.Gem);
		Assert.Equal(42, again.playerGems.GetAmount());
		Assert.Equal(7, again.Coin);
		// One life was taken before the reset, so the saved count is four.
		Assert.Equal(4, again.Life);
		Assert.Equal(lifeTime, again.LifeLastIncreasedTime);
		int amount;
		Assert.True(again.HasBoosterAsset(BoosterType.OCTOPUS, out amount));
		Assert.Equal(3, amount);
		Assert.Equal(2, (int)again.LevelNumber);
		Assert.Equal(2, (int)again.MapNumber);
		Assert.Equal(900, again.GetScore((LevelNumber)1));
		Assert.Equal(1, again.GetStars((LevelNumber)1));
		Assert.True(again.IsTutorialViewed((LevelNumber)(2 - 10000)));
		Assert.False(again.IsTutorialViewed((LevelNumber)2));
		Assert.True(again.DidReceiveBirdReward(3));
		// The daily bonus time was set to now before saving, so no bonus chance remains.
		Assert.False(again.HasDailyBonusChance);
		Assert.Equal(CoinQuestStatus.REWARDED, again.coinQuest.status);
		// The collects list is indexed by the position of the level in the quest's level list;
		// only level 11's slot was set, so level 12's reads false.
		Assert.True(again.coinQuest.collects[again.coinQuest.levels.IndexOf((LevelNumber)11)]);
		Assert.False(again.coinQuest.collects[again.coinQuest.levels.IndexOf((LevelNumber)12)]);
	}
}
