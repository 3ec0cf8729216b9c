/*
 * Exercises the level map scene, starting from seeded save data or a fresh run. Each test writes
 * player data (LaterRun) or starts fresh, registers any popup prefabs it needs, and builds the map
 * through StartMap, which switches off the tutorial circle, removes the turtle and hides the
 * birdpedia badge. It then advances time with EngineLoop.Run and asserts on scene objects, player
 * fields and the camera. WinAndReturn lets a test go from the map into a won level and back, so
 * checks can follow a win. Click and CameraBusy use reflection to reach members Unity or the
 * camera keep non-public.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Map jobs: launch, islands, level icons, return from a level, map events, birdpedia.</summary>
public class MapJobTests
{
	/// <summary>
	/// A player who has beaten levels 1..beaten (two stars each) and stands on level, map, having
	/// seen its in-level tutorial; the program is then started again on that data, as a later run
	/// would.
	/// </summary>
	private static void LaterRun(int beaten, int level, int map = 1)
	{
		// The folder returned here is kept so that Restart at the end starts the program again on
		// the same data.
		string folder = Game.NewRun();
		// The map is started here only to get at the player; the data written through it is what
		// the restarted run reads back.
		IPlayer player = Game.StartMap().player;
		// Covers levels 1 to beaten inclusive, so beaten 0 writes nothing; LaterRun(3, 4) gives
		// levels 1, 2 and 3 a score of 1000 and two stars each.
		for (int n = 1; n <= beaten; n++)
		{
			player.SetScore((LevelNumber)n, 1000);
			player.SetStars((LevelNumber)n, 2);
		}
		player.LevelNumber = (LevelNumber)level;
		player.SetTutorialViewed((LevelNumber)level);
		player.MapNumber = (MapNumber)map;
		// PlayerPrefs are written out before the restart; otherwise the later run could start
		// without the values just set.
		PlayerPrefs.Save();
		Game.Restart(folder);
	}

	/// <summary>
	/// Game.StartMap, with the map scene's tutorial circle and birdpedia badge off and no turtle
	/// until an island brings it.
	/// </summary>
	private static LevelMapRoot StartMap(Action<GameObject> build = null)
	{
		// The callback runs on the map canvas before the test continues; the test's own build step
		// runs last, after the trimming.
		return Game.StartMap(canvas =>
		{
			// The island view is looked up from the canvas's parent, not the canvas, and inactive
			// objects are included.
			IslandMapView islandMapView = canvas.transform.parent.GetComponentInChildren<IslandMapView>(true);
			islandMapView.tutorialShroudCircle.gameObject.SetActive(false);
			// The turtle is removed at once rather than at frame end, so a MapTurtle found later
			// (as on island 2) must have come from the island that was loaded.
			UnityEngine.Object.DestroyImmediate(islandMapView.mapTurtle.gameObject);
			canvas.GetComponentInChildren<MapMenuView>(true).gBirdpediaBadge.SetActive(false);
			if (build != null)
			{
				build(canvas);
			}
		});
	}

	/// <summary>A level detail popup prefab (LEVEL_DETAIL or LEVEL_DETAIL_HARD) with its leaderboard and booster buttons.</summary>
	private static void LevelDetailPrefab(string type)
	{
		// The resource path comes from the type, so "LEVEL_DETAIL" makes
		// "prefab/popups/LEVEL_DETAIL"; both popup variants are built the same way.
		GameObject prefab = Game.Prefab("prefab/popups/" + type, typeof(LevelDetailView));
		LevelDetailView view = prefab.GetComponent<LevelDetailView>();
		// Every star starts hidden, so any star found active later was lit by the popup for that
		// level's score.
		foreach (GameObject star in view.starGameObjects)
		{
			star.SetActive(false);
		}
		view.friendScoreSectionView = Game.Leaderboard(prefab);
		// Three booster buttons, each given a Toggle below, are stored in the view's field by
		// name; the string must match the field.
		BoosterButtonView[] buttons = { Game.Add<PreLevelExtraMovesButtonView>(prefab), Game.Add<PreLevelBoosterStripeBombButtonView>(prefab), Game.Add<PreLevelBoosterSuperColorButtonView>(prefab) };
		foreach (BoosterButtonView button in buttons)
		{
			button.gameObject.AddComponent<UnityEngine.UI.Toggle>();
		}
		Game.SetField(view, "boosterButtonViews", buttons);
	}

	/// <summary>
	/// Plays level n to a win with the given stars: the match scene is built, the score and stars
	/// are kept and the win is marked as GameOverCommand and LevelCompletedView do, then the
	/// popup's next button rolls the level back (ModelInterface.rollbackLevel).
	/// </summary>
	private static void WinAndReturn(LevelMapRoot map, int level, int stars)
	{
		MatchGameRoot match = Game.StartLevel(map, level);
		// Two seconds of frames let the match scene finish starting before its player is read.
		EngineLoop.Run(2f);
		IPlayer player = Game.Get<IPlayer>(match);
		// Checks that the match recorded the requested level as the last one played before any win
		// is written for it.
		Assert.Equal(level, (int)player.LastPlayedLevelNumber);
		player.SetScore((LevelNumber)level, 1000);
		player.SetStars((LevelNumber)level, stars);
		player.SuccessfullyBeatLastLevel = true;
		// The map is left to take over again; callers run frames themselves before checking what
		// it did with the win.
		Game.Get<ModelInterface>(match).rollbackLevel();
	}

	/// <summary>What Unity sends a collider's behaviour when it is clicked.</summary>
	private static void Click(MonoBehaviour behaviour)
	{
		// Looks up OnMouseUpAsButton whether it is public or not; if the type has no such method,
		// GetMethod returns null and the Invoke call throws.
		behaviour.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, null);
	}

	private static T Find<T>(LevelMapRoot root) where T : Component
	{
		return root.GetComponentInChildren<T>(true);
	}

	private static bool CameraBusy()
	{
		// Reads MainCamera's non-public busy flag on the main camera; the tests expect it to be
		// false once the map has settled.
		return (bool)typeof(MainCamera).GetField("busy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Camera.main.GetComponent<MainCamera>());
	}

	/// <summary>The side panel the map scene holds, with its navigation tab.</summary>
	private static SettingsView AddSettings(GameObject canvas)
	{
		SettingsView settings = Game.Add<SettingsView>(canvas);
		// The navigation panel gets the map camera from the scene beside the canvas, found the
		// same way StartMap finds the island view.
		settings.mapCamera = canvas.transform.parent.GetComponentInChildren<MapCamera>(true);
		settings.prefabPlayerMarker = Game.Prefab("test/side-marker", typeof(PlayerSideMarker));
		settings.gNavigation.AddComponent<UnityEngine.UI.ScrollRect>();
		settings.prefabNavigationIslandView = Game.Prefab("test/navigation-island", typeof(NavigationIslandView));
		// Ten empty sprite slots; the navigation test below expects ten island views.
		settings.prefabNavigationIslandView.GetComponent<NavigationIslandView>().sprIslands = new Sprite[10];
		return settings;
	}

	[Fact]
	public void LaterRunStaysOnTheMapWithTheMarkerOnTheCurrentLevel()
	{
		// Levels 1 to 3 are beaten with two stars, and the player stands on level 4 of map 1.
		LaterRun(3, 4);
		LevelMapRoot root = StartMap();
		EngineLoop.Run(3f);
		Game.NoScriptErrors();
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Assert.False(Find<LoadingView>(root).backDropImage.gameObject.activeSelf);
		Assert.False(CameraBusy());
		IslandMapView islandMapView = Find<IslandMapView>(root);
		Assert.False(islandMapView.gInputBlocker.activeSelf);
		LevelIconView icon = islandMapView.GetLevelIconView((LevelNumber)4);
		PlayerMarker marker = Find<PlayerMarker>(root);
		Assert.True(marker.gameObject.activeInHierarchy);
		// The marker must sit at level 4's icon plus the marker's offset, within 0.1 units.
		Assert.True(Vector3.Distance(icon.transform.position + marker.offset, marker.transform.position) < 0.1f);
		// starFulls[1] is the second star, matching the two stars LaterRun wrote.
		Assert.True(islandMapView.GetLevelIconView((LevelNumber)3).levelIconChildView.starFulls[1].activeSelf);
		Assert.False(icon.levelIconChildView.gLock.activeSelf);
		// Level 4, the current one, is open, while level 5, past it, still shows its lock.
		Assert.True(islandMapView.GetLevelIconView((LevelNumber)5).levelIconChildView.gLock.activeSelf);
	}

	[Fact]
	public void NextPreviousAndTheNavigationTabLoadTheIsland()
	{
		LaterRun(3, 4);
		SettingsView settings = null;
		// settings is filled in by the build callback while the map starts, so it is set before
		// the test reads it.
		LevelMapRoot root = StartMap(canvas => settings = AddSettings(canvas));
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		MapMenuView menu = Find<MapMenuView>(root);
		IslandMapView islandMapView = Find<IslandMapView>(root);
		// On map 1 there is no previous island, so its button stays hidden.
		Assert.False(menu.buttonPrev.gameObject.activeSelf);

		menu.OnNextMapClicked();
		EngineLoop.Run(3f);
		Assert.Equal(2, (int)player.MapNumber);
		Assert.NotNull(islandMapView.GetLevelIconView((LevelNumber)16));
		// Only the loaded island's icons exist: level 16 is on map 2, and level 4, from map 1, is
		// gone.
		Assert.Null(islandMapView.GetLevelIconView((LevelNumber)4));
		Assert.Equal("Turtle Bay", menu.txtIslandTitle.text);
		Assert.True(menu.buttonPrev.gameObject.activeSelf);
		// A turtle exists here even though StartMap removed the scene's one, so island 2 brought
		// it.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapTurtle>());
		Assert.False(islandMapView.gInputBlocker.activeSelf);
		Assert.False(CameraBusy());

		menu.OnPrevMapClicked();
		EngineLoop.Run(3f);
		Assert.Equal(1, (int)player.MapNumber);
		Assert.NotNull(islandMapView.GetLevelIconView((LevelNumber)4));

		NavigationIslandView[] islands = settings.GetComponentsInChildren<NavigationIslandView>(true);
		Assert.Equal(10, islands.Length);
		islands.First(view => view.GetMapNumber() == (MapNumber)3).GoToIsland();
		EngineLoop.Run(3f);
		Assert.Equal(3, (int)player.MapNumber);
		Assert.Equal("Coral Reef", menu.txtIslandTitle.text);
		Assert.NotNull(islandMapView.GetLevelIconView((LevelNumber)41));
		// The island already shown is not loaded again.
		islands.First(view => view.GetMapNumber() == (MapNumber)3).GoToIsland();
		EngineLoop.Run(1f);
		// PrevMapNumber still holds 1 from the move from map 1 to map 3, which shows the second
		// GoToIsland(3) did not count as a move.
		Assert.Equal(1, (int)player.PrevMapNumber);
		Game.NoScriptErrors();
	}

	[Fact]
	public void TappingALevelIconOpensItsDetailUnlessLockedOrUnderTheMenu()
	{
		// Levels 1 to 13 are scored and the player stands on 13, so 14 is open and 15 is not.
		LaterRun(13, 13);
		LevelDetailPrefab("LEVEL_DETAIL");
		LevelDetailPrefab("LEVEL_DETAIL_HARD");
		// The hard level's popup slides in from the left; its leaderboard fills when the slide ends.
		Resources.Load<GameObject>("prefab/popups/LEVEL_DETAIL_HARD").GetComponent<LevelDetailView>().alignType = PopupView.AlignType.LEFT;
		LevelMapRoot root = StartMap();
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		Transform canvas = root.transform.Find("Canvas");
		IslandMapView islandMapView = Find<IslandMapView>(root);
		LevelOpenCommand levelOpenCommand = Game.Get<LevelOpenCommand>(root);

		// Level 15 is past the current one: the open command reports FAILED, the current level
		// stays 13 and no popup appears.
		Click(islandMapView.GetLevelIconView((LevelNumber)15).levelIconChildView);
		EngineLoop.Run(0.5f);
		Assert.Equal(LevelMapCommandAbstract.Result.FAILED, levelOpenCommand.GetResult());
		Assert.Equal(13, (int)player.LevelNumber);
		Assert.Null(canvas.GetComponentInChildren<LevelDetailView>());

		// With the menu listed as under the pointer, a click on an open icon is ignored; the list
		// is cleared afterwards, or every later click would be ignored too.
		UnityEngine.EventSystems.EventSystem.pointerTargets.Add(Find<MapMenuView>(root).gameObject);
		Click(islandMapView.GetLevelIconView((LevelNumber)3).levelIconChildView);
		EngineLoop.Run(0.5f);
		Assert.Null(canvas.GetComponentInChildren<LevelDetailView>());
		UnityEngine.EventSystems.EventSystem.pointerTargets.Clear();

		Click(islandMapView.GetLevelIconView((LevelNumber)3).levelIconChildView);
		EngineLoop.Run(1f);
		Assert.Equal(3, (int)player.LevelNumber);
		// The popup is found by the prefab's name under the canvas.
		LevelDetailView detail = canvas.Find("LEVEL_DETAIL").GetComponent<LevelDetailView>();
		Assert.Equal("Level 3", detail.levelText.text);
		// Level 3 has two stars, so star index 1 is lit and index 2 is not.
		Assert.True(detail.starGameObjects[1].activeSelf);
		Assert.False(detail.starGameObjects[2].activeSelf);
		detail.OnCancel();
		EngineLoop.Run(1f);
		Assert.Null(canvas.GetComponentInChildren<LevelDetailView>());

		Click(islandMapView.GetLevelIconView((LevelNumber)14).levelIconChildView);
		EngineLoop.Run(1f);
		Assert.Equal(14, (int)player.LevelNumber);
		// Level 14 opens the hard variant, which LevelDetailPrefab built like the plain one.
		detail = canvas.Find("LEVEL_DETAIL_HARD").GetComponent<LevelDetailView>();
		Assert.Equal("Level 14", detail.levelText.text);
		FriendScoreView[] bots = detail.GetComponentsInChildren<FriendScoreView>();
		// Once the slide ends the leaderboard holds nine entries, the highest scoring 1035.
		Assert.Equal(9, bots.Length);
		Assert.Equal(1035f, bots.Max(bot => bot.GetScore()));
		Game.NoScriptErrors();
	}

	[Fact]
	public void WinningLevelOneReturnsToTheMapOnLevelTwoWithItsTutorial()
	{
		// A fresh run, so the player starts with no levels beaten and sees the level-1 and level-2
		// tutorial steps.
		Game.NewRun();
		Game.Prefab("prefab/tutorial-shroud-after-level-1", typeof(TutorialShroudMap));
		Game.Prefab("prefab/tutorial-shroud-before-level-2", typeof(TutorialShroudMap));
		LevelMapRoot root = StartMap();
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		IslandMapView islandMapView = Find<IslandMapView>(root);
		TutorialSubject tutorialSubject = Game.Get<TutorialSubject>(root);

		WinAndReturn(root, 1, 3);
		EngineLoop.Run(2f);
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.Find("Match Game"));
		Assert.False(Find<LoadingView>(root).backDropImage.gameObject.activeSelf);
		// starFulls[2] is the third star, from the three-star win.
		Assert.True(islandMapView.GetLevelIconView((LevelNumber)1).levelIconChildView.starFulls[2].activeSelf);
		Assert.False(islandMapView.GetLevelIconView((LevelNumber)2).levelIconChildView.gLock.activeSelf);
		EngineLoop.Run(1f);
		Assert.Equal(2, (int)player.LevelNumber);
		Assert.Equal(TutorialSubject.State.AFTER_LEVEL_1, tutorialSubject.GetState());
		Assert.True(player.IsTutorialViewed((LevelNumber)2 - 10000));
		// The input blocker stays up while the tutorial runs and is checked again after the
		// shrouds finish.
		Assert.True(islandMapView.gInputBlocker.activeSelf);

		// The shrouds show the hunter and then the player marker walks to level 2.
		EngineLoop.Run(13f);
		LevelIconView icon = islandMapView.GetLevelIconView((LevelNumber)2);
		PlayerMarker marker = Find<PlayerMarker>(root);
		Assert.True(Vector3.Distance(icon.transform.position + marker.offset, marker.transform.position) < 0.1f);
		// The tutorial circle that StartMap switched off is active again, so the tutorial turned
		// it back on.
		Assert.True(islandMapView.tutorialShroudCircle.gameObject.activeSelf);
		Assert.False(islandMapView.gInputBlocker.activeSelf);
		Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialShroudMap>());

		// Level 1 won again: back on level 2, its tutorial is not shown twice.
		WinAndReturn(root, 1, 3);
		EngineLoop.Run(5f);
		Assert.Equal(2, (int)player.LevelNumber);
		// The second return leaves the tutorial state at NONE and the blocker down.
		Assert.Equal(TutorialSubject.State.NONE, tutorialSubject.GetState());
		Assert.False(islandMapView.gInputBlocker.activeSelf);
		Game.NoScriptErrors();
	}

	[Fact]
	public void WinningTheLastLevelOfAnIslandMovesToTheNextIsland()
	{
		// Level 15 is the last level of map 1, since the previous test finds level 16 on map 2.
		LaterRun(14, 15);
		LevelMapRoot root = StartMap();
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		IslandMapView islandMapView = Find<IslandMapView>(root);

		WinAndReturn(root, 15, 2);
		EngineLoop.Run(4f);
		Assert.Equal(16, (int)player.LevelNumber);
		// IndexOf finds level 15's slot in the coin quest; if level 15 were not in the list,
		// IndexOf would return -1 and the index into collects would throw.
		Assert.True(player.coinQuest.collects[player.coinQuest.levels.IndexOf((LevelNumber)15)]);
		// A further four seconds lets the move to the next island finish before map 2 is checked.
		EngineLoop.Run(4f);
		Assert.Equal(2, (int)player.MapNumber);
		Assert.Equal("Turtle Bay", Find<MapMenuView>(root).txtIslandTitle.text);
		LevelIconView icon = islandMapView.GetLevelIconView((LevelNumber)16);
		Assert.False(icon.levelIconChildView.gLock.activeSelf);
		PlayerMarker marker = Find<PlayerMarker>(root);
		Assert.True(Vector3.Distance(icon.transform.position + marker.offset, marker.transform.position) < 0.1f);
		Assert.False(islandMapView.gInputBlocker.activeSelf);
		Assert.False(CameraBusy());
		Game.NoScriptErrors();
	}

	[Fact]
	public void WinningLevelSeventeenThanksTheTurtleWhoGivesThreeSuperColours()
	{
		// The player stands on level 17 of map 2, where the map brings a turtle.
		LaterRun(16, 17, 2);
		Game.Prefab("prefab/popups/TURTLE_GIFT_CONGRATS", typeof(TurtleGiftCongratsView));
		LevelDetailPrefab("LEVEL_DETAIL");
		LevelMapRoot root = StartMap();
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		Transform canvas = root.transform.Find("Canvas");
		MapTurtle turtle = UnityEngine.Object.FindObjectOfType<MapTurtle>();
		Assert.NotNull(turtle);

		WinAndReturn(root, 17, 3);
		EngineLoop.Run(4.5f);
		Assert.Equal(18, (int)player.LevelNumber);
		Assert.Equal(TutorialSubject.State.AFTER_LEVEL_17, Game.Get<TutorialSubject>(root).GetState());
		Assert.Equal("Thanks!", turtle.txtDialog.text);
		EngineLoop.Run(2f);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see, so the comparison is written out.
		Assert.True(turtle == null);
		TurtleGiftCongratsView gift = canvas.Find("TURTLE_GIFT_CONGRATS").GetComponent<TurtleGiftCongratsView>();
		int superColors;
		// The out parameter receives the player's count of super colour boosters.
		player.HasBoosterAsset(BoosterType.SUPER_COLOR, out superColors);
		Assert.Equal(3, superColors);

		// Closing the gift walks the player marker to level 18, whose detail opens.
		gift.OnCancel();
		EngineLoop.Run(3f);
		Assert.Null(canvas.Find("TURTLE_GIFT_CONGRATS"));
		Assert.Equal("Level 18", canvas.Find("LEVEL_DETAIL").GetComponent<LevelDetailView>().levelText.text);
		Game.NoScriptErrors();
	}

	[Fact]
	public void ARescuedBirdGivesItsRewardAndLightsTheBirdpediaBadge()
	{
		// Levels 1 to 30 are beaten and the player stands on level 31 of map 2.
		LaterRun(30, 31, 2);
		GameObject prefab = Game.Prefab("prefab/popups/BIRD_REWARD_CONGRATS", typeof(BirdRewardCongratsView));
		// A single reward entry tagged "gem", whose item view shows the amount given.
		prefab.GetComponent<BirdRewardCongratsView>().listRewardItem = new List<BirdRewardCongratsView.RewardItem> { new BirdRewardCongratsView.RewardItem { strTag = "gem", rewardItemView = Game.Add<RewardItemView>(prefab) } };
		// The bird is added to the map-2 prefab loaded from Resources, with bird index 1, before
		// the island is built from it.
		LevelMapRoot root = StartMap(canvas => Game.Add<MapBirdView>(Resources.Load<GameObject>("prefab/level-map/map-2")).birdIndex = 1);
		EngineLoop.Run(2f);
		IPlayer player = root.player;
		MapMenuView menu = Find<MapMenuView>(root);

		// Before its level is beaten the bird only asks for it.
		MapBirdView bird = UnityEngine.Object.FindObjectOfType<MapBirdView>();
		Click(bird);
		EngineLoop.Run(0.5f);
		Assert.Equal("Beat level 31 to rescue me!", bird.txtDialog.text);
		Assert.Equal(0, player.Gem);
		Assert.False(player.DidReceiveBirdReward(1));

		// Level 31 won: back on its island, where level 32 is next, the bird asks to be rescued.
		WinAndReturn(root, 31, 3);
		EngineLoop.Run(8f);
		Assert.Equal(32, (int)player.LevelNumber);
		Assert.Equal("Help me!\nHey!", bird.txtDialog.text);
		Click(bird);
		EngineLoop.Run(4f);
		Assert.Equal(50, player.Gem);
		Assert.True(player.DidReceiveBirdReward(1));
		// The bird is hidden once its reward has been given.
		Assert.False(bird.gameObject.activeSelf);
		BirdRewardCongratsView congrats = root.transform.Find("Canvas/BIRD_REWARD_CONGRATS").GetComponent<BirdRewardCongratsView>();
		Assert.Equal("x 50", congrats.listRewardItem[0].rewardItemView.txtAmount.text);
		// StartMap hid the badge at start, so it is the reward that turned it on.
		Assert.True(menu.gBirdpediaBadge.activeSelf);
		Game.NoScriptErrors();
	}

	[Fact]
	public void TheBirdpediaShowsRescuedBirdsAndTheirDetailsAndHintsWhereTheOthersAre()
	{
		// The player stands on level 32 of map 3.
		LaterRun(31, 32, 3);
		BirdpediaView book = Game.Prefab("prefab/popups/BIRDPEDIA", typeof(BirdpediaView)).GetComponent<BirdpediaView>();
		// Nine icons, three per page: i / 3 puts icons 0 to 2 on page 0, icons 3 to 5 on page 1
		// and icons 6 to 8 on page 2.
		book.birdIconViews = Enumerable.Range(0, 9).Select(i => Game.Add<BirdIconView>(book.gPages[i / 3])).ToArray();
		Array.ForEach(book.birdIconViews, icon => icon.gBubble.SetActive(false));
		BirdpediaDetailView detailPrefab = Game.Prefab("prefab/popups/BIRDPEDIA_DETAIL", typeof(BirdpediaDetailView)).GetComponent<BirdpediaDetailView>();
		// Nine detail images named bird-0 to bird-8, all hidden, so only the selected bird's image
		// is active later.
		detailPrefab.gBirds = Enumerable.Range(0, 9).Select(i => Game.Go(detailPrefab.gameObject, "bird-" + i)).ToArray();
		Array.ForEach(detailPrefab.gBirds, bird => bird.SetActive(false));
		LevelMapRoot root = StartMap();
		EngineLoop.Run(2f);
		root.player.SetBirdRewardReceived(1);
		// Bird 1 is marked as rewarded and the badge state is set, as after a rescue, before the
		// book is opened.
		Game.Get<IslandMapSubject>(root).SetState(IslandMapSubject.State.ACTIVATE_BIRDPEDIA_BADGE);
		MapMenuView menu = Find<MapMenuView>(root);
		Transform canvas = root.transform.Find("Canvas");

		menu.OnBirdpediaClicked();
		EngineLoop.Run(1f);
		Assert.False(menu.gBirdpediaBadge.activeSelf);
		BirdIconView[] icons = canvas.Find("BIRDPEDIA").GetComponent<BirdpediaView>().birdIconViews;
		// The rescued bird, index 1, shows on the first icon in white; the unrescued next one
		// shows in black.
		Assert.Equal(Color.white, icons[0].imgBird.color);
		Assert.Equal(Color.black, icons[1].imgBird.color);

		// Selecting an unrescued bird only shows a hint bubble naming its island; no detail popup
		// opens.
		icons[1].OnBirdSelected();
		EngineLoop.Run(0.5f);
		Assert.True(icons[1].gBubble.activeSelf);
		Assert.Equal("Find me on Coral Reef.", icons[1].txtBubble.text);
		Assert.Null(canvas.Find("BIRDPEDIA_DETAIL"));

		// Selecting the rescued bird opens its detail popup, with only the first bird image shown.
		icons[0].OnBirdSelected();
		EngineLoop.Run(1f);
		BirdpediaDetailView detail = canvas.Find("BIRDPEDIA_DETAIL").GetComponent<BirdpediaDetailView>();
		Assert.Equal("Brown Pelican", detail.txtName.text);
		Assert.StartsWith("Dives head first", detail.txtDescription.text);
		Assert.True(detail.gBirds[0].activeSelf);
		Assert.False(detail.gBirds[1].activeSelf);
		Game.NoScriptErrors();
	}
}
