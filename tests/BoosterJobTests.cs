/*
 * Exercises the match scene's tutorial and booster flows as xUnit facts, each started from a fresh
 * run through Game.NewRun or Game.LaterRun and ended with Game.NoScriptErrors. Most facts open a
 * level through Level, whose canvas step scales the canvas, adds the rainbow particle pools and
 * moves the shroud's button text before any build step the caller passes; the level-detail facts
 * first open level 11 through LevelOpenCommand once AddLevelDetail has registered its popup.
 * Between actions EngineLoop.Run steps frames so that timed steps, effects and popups settle
 * before the asserts. The helpers act as the player would: Swap and Tap go through the match's
 * swap and touch commands, HandBooster finds a list item, and Stock reads a saved booster count.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorial and booster jobs: in-level tutorials, hand boosters, pre-level boosters, buying boosters.</summary>
public class BoosterJobTests
{
	private static TutorialView Tutorial()
	{
		return UnityEngine.Object.FindObjectOfType<TutorialView>();
	}

	/// <summary>
	/// Pieces are given by (row, column) and passed to the swap command as their tokens; the
	/// returned bool is the command's answer, and in the level-seven fact a false answer spends no
	/// move.
	/// </summary>
	private static bool Swap(MatchGameRoot match, int row1, int column1, int row2, int column2)
	{
		Grid grid = Game.Get<Grid>(match);
		return Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(row1, column1).Token, grid.getElement(row2, column2).Token));
	}

	/// <summary>
	/// The match scene's booster list with its item prefab (a toggle with the item view), and the
	/// fox, bird and octopus that the scene holds for the hand boosters.
	/// </summary>
	private static void AddHandBoosters(GameObject canvas)
	{
		// The item prefab carries an Image, a Toggle and the item view, with the Image as the
		// toggle's target graphic; it goes into the Prefab field of the list view, which is found
		// with inactive children included.
		GameObject item = Game.Prefab("test/hand-booster-item", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Toggle), typeof(HandBoosterAssetView));
		item.GetComponent<UnityEngine.UI.Toggle>().targetGraphic = item.GetComponent<UnityEngine.UI.Image>();
		Game.SetField(canvas.GetComponentInChildren<HandBoosterAssetListView>(true), "Prefab", item);
		Game.Add<BoosterFoxView>(canvas);
		Game.Add<BoosterBirdView>(canvas);
		Game.Add<BoosterOctopusView>(canvas);
	}

	/// <summary>The pools of rainbow particles that a super colour booster on the board shoots.</summary>
	private static void AddRainbowEffects(GameObject root)
	{
		ObjectPoolManager manager = Game.Add<ObjectPoolManager>(root);
		GameObject beam = Game.Prefab("test/ps-rainbow-beam", typeof(PsRainbowBeam));
		// Game.Prefab is given only PsRainbowBeam for the beam, so the ParticleSystem on its
		// psBeam object is added here.
		beam.GetComponent<PsRainbowBeam>().psBeam.gameObject.AddComponent<ParticleSystem>();
		// Each pool's tag is the manager's own constant for it; ten beams, ten hits and two glows.
		manager.pools = new System.Collections.Generic.List<ObjectPoolManager.Pool>
		{
			new ObjectPoolManager.Pool { tag = ObjectPoolManager.strTagPsRainbowBeam, prefab = beam, size = 10 },
			new ObjectPoolManager.Pool { tag = ObjectPoolManager.strTagPsRainbowHit, prefab = Game.Prefab("test/ps-rainbow-hit", typeof(ParticleSystem)), size = 10 },
			new ObjectPoolManager.Pool { tag = ObjectPoolManager.strTagPsRainbowGlow, prefab = Game.Prefab("test/ps-rainbow-glow", typeof(ParticleSystem)), size = 2 },
		};
	}

	private static HandBoosterAssetView HandBooster(BoosterType type)
	{
		return UnityEngine.Object.FindObjectOfType<HandBoosterAssetListView>().getHandBoosterAssetView(type);
	}

	/// <summary>
	/// A tap is a touch that begins and ends on the same piece: the start passes the token and the
	/// row-column position, the end the token only.
	/// </summary>
	private static void Tap(MatchGameRoot match, IElement element)
	{
		ElementTouchCommand touch = Game.Get<ElementTouchCommand>(match);
		touch.BeginTouch(element.Token, element.RC);
		touch.EndTouch(element.Token);
	}

	/// <summary>
	/// Level n of the match scene. Its canvas renders through the camera, so, as Unity scales such a
	/// canvas to the camera's view, a canvas unit is about a hundredth of a world unit; the tutorial
	/// shroud's button text sits on its button.
	/// </summary>
	private static MatchGameRoot Level(LevelMapRoot map, int n, Action<GameObject> build = null)
	{
		return Game.StartLevel(map, n, canvas =>
		{
			// With the 0.01 scale, a 200-unit-wide button on the canvas spans 2 world units.
			canvas.transform.localScale = Vector3.one * 0.01f;
			// The pool manager goes on the canvas's parent object, not on the canvas.
			AddRainbowEffects(canvas.transform.parent.gameObject);
			TutorialShroudGrid shroud = canvas.GetComponentInChildren<TutorialView>(true).tutorialShroudGrid;
			// SetParent with worldPositionStays false keeps the text's local position and scale,
			// so it sits relative to the Button child rather than where it stood before.
			shroud.txtButton.transform.SetParent(Game.Go(shroud.gameObject, "Button").transform, false);
			if (build != null)
			{
				build(canvas);
			}
		});
	}

	/// <summary>
	/// The level detail popup's prefab with its leaderboard and its three pre-level booster buttons
	/// (toggles), as the asset holds it.
	/// </summary>
	private static void AddLevelDetail()
	{
		// The popup prefab path is prefab/popups/ plus the popup type's name; its
		// friendScoreSectionView field gets the leaderboard that Game.Leaderboard sets up on it.
		GameObject detail = Game.Prefab("prefab/popups/" + PopupType.LEVEL_DETAIL, typeof(LevelDetailView));
		Game.SetField(detail.GetComponent<LevelDetailView>(), "friendScoreSectionView", Game.Leaderboard(detail));
		// The array order (extra moves, stripe bombs, super colour) is the order
		// boosterButtonViews receives; each button gets a Toggle, whose isOn the facts read.
		BoosterButtonView[] buttons = { Game.Add<PreLevelExtraMovesButtonView>(detail), Game.Add<PreLevelBoosterStripeBombButtonView>(detail), Game.Add<PreLevelBoosterSuperColorButtonView>(detail) };
		foreach (BoosterButtonView button in buttons)
		{
			button.gameObject.AddComponent<UnityEngine.UI.Toggle>();
		}
		Game.SetField(detail.GetComponent<LevelDetailView>(), "boosterButtonViews", buttons);
	}

	private static T Find<T>(Component root) where T : Component
	{
		return root.GetComponentInChildren<T>(true);
	}

	private static int Stock(IPlayer player, BoosterType type)
	{
		// The bool from HasBoosterAsset is ignored and only the out count is returned; the facts
		// expect 0 for a type once its last one is spent.
		int amount;
		player.HasBoosterAsset(type, out amount);
		return amount;
	}

	/// <summary>The shop popups a booster purchase goes through, as their assets hold them.</summary>
	private static void AddShops()
	{
		// Of the four popups only the two shops need item views wired in: one on the pre-level
		// booster shop, three on the booster shop.
		GameObject preShop = Game.Prefab("prefab/popups/" + PopupType.PRE_BOOSTER_SHOP, typeof(PreBoosterShopView));
		preShop.GetComponent<PreBoosterShopView>().boosterItemView = Game.Add<BoosterItemView>(preShop);
		GameObject shop = Game.Prefab("prefab/popups/" + PopupType.BOOSTER_SHOP, typeof(BoosterShopView));
		BoosterShopView shopView = shop.GetComponent<BoosterShopView>();
		shopView.boosterItemView1 = Game.Add<BoosterItemView>(shop);
		shopView.boosterItemView2 = Game.Add<BoosterItemView>(shop);
		shopView.boosterItemView3 = Game.Add<BoosterItemView>(shop);
		Game.Prefab("prefab/popups/" + PopupType.PURCHASE_CONGRATS, typeof(PurchaseCongratsView));
		Game.Prefab("prefab/popups/" + PopupType.GEM_SHOP, typeof(GemShopView));
	}

	[Fact]
	public void LevelOneTutorialShowsItsStepsInTurnAndItsButtonEndsIt()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Level(map, 1);
		EngineLoop.Run(3f);
		IPlayer player = Game.Get<IPlayer>(match);
		TutorialView tutorial = Tutorial();
		Assert.Equal(TutorialActionType.SWAP_ELEMENT, tutorial.getCurrentTutorialData().actionType);
		Assert.True(tutorial.tutorialShroudGrid.gameObject.activeSelf);
		Assert.Equal("Match these orange sea stars together to collect them!", tutorial.tutorialShroudGrid.txtHint.text);

		// (3,2) with (4,2) is the step's swap: it spends one of the 20 moves, marks level one's
		// tutorial viewed and shows the next hint with the shroud still up.
		Assert.True(Swap(match, 3, 2, 4, 2));
		EngineLoop.Run(3f);
		Assert.Equal(19, (int)player.Moves);
		Assert.True(player.IsTutorialViewed(LevelNumber.LEVEL_1));
		Assert.Equal("Nice! Let's collect 9 more sea stars!", tutorial.tutorialShroudGrid.txtHint.text);
		Assert.True(tutorial.tutorialShroudGrid.gameObject.activeSelf);

		// The shroud's button ends the tutorial: a second later the shroud is hidden and no step
		// is current.
		tutorial.tutorialShroudGrid.ButtonClicked();
		EngineLoop.Run(1f);
		Assert.False(tutorial.tutorialShroudGrid.gameObject.activeSelf);
		Assert.Null(tutorial.getCurrentTutorialData());
		Game.NoScriptErrors();
	}

	[Fact]
	public void LevelSevenSwapStepRefusesAnyOtherSwap()
	{
		LevelMapRoot map = Game.LaterRun(6, 7);
		MatchGameRoot match = Level(map, 7);
		EngineLoop.Run(3f);
		IPlayer player = Game.Get<IPlayer>(match);
		TutorialView tutorial = Tutorial();
		TutorialData step = tutorial.getCurrentTutorialData();
		Assert.Equal(TutorialActionType.SWAP_ELEMENT, step.actionType);

		// (0,2) with (1,2) makes a match too, but it is not the step's swap.
		Assert.False(Swap(match, 0, 2, 1, 2));
		EngineLoop.Run(1f);
		// The refused swap leaves all 20 moves and the very same step object, checked by reference
		// with Assert.Same.
		Assert.Equal(20, (int)player.Moves);
		Assert.Same(step, tutorial.getCurrentTutorialData());

		// (4,3) with (3,3) is the step's swap; it costs one move and shows the next hint.
		Assert.True(Swap(match, 4, 3, 3, 3));
		EngineLoop.Run(3f);
		Assert.Equal(19, (int)player.Moves);
		Assert.Equal("Ta-da!", tutorial.tutorialShroudGrid.txtHint.text);
		Game.NoScriptErrors();
	}

	[Fact]
	public void LevelFourTutorialGrantsFoxesAndWalksThroughUsingOne()
	{
		LevelMapRoot map = Game.LaterRun(3, 4);
		MatchGameRoot match = Level(map, 4, AddHandBoosters);
		EngineLoop.Run(3f);
		IPlayer player = Game.Get<IPlayer>(match);
		Grid grid = Game.Get<Grid>(match);
		TutorialView tutorial = Tutorial();
		// The level-four tutorial has granted four foxes, and the fox item's text shows that
		// count.
		Assert.Equal(4, Stock(player, BoosterType.FOX));
		HandBoosterAssetView fox = HandBooster(BoosterType.FOX);
		Assert.Equal("4", fox.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Assert.Equal(TutorialActionType.TAP_BOOSTER, tutorial.getCurrentTutorialData().actionType);

		// The booster step lets no swap through, though (0,2) with (0,3) makes a match.
		Assert.False(Swap(match, 0, 2, 0, 3));

		// Selecting the fox moves the step from TAP_BOOSTER to TAP_ELEMENT within half a second.
		fox.OnSelect();
		EngineLoop.Run(0.5f);
		TutorialData step = tutorial.getCurrentTutorialData();
		Assert.Equal(TutorialActionType.TAP_ELEMENT, step.actionType);
		Assert.Equal("Try this coconut over here!", tutorial.tutorialShroudGrid.txtHint.text);

		// Only the coconut the step marks takes the fox.
		IElement other = grid.getElement(0, 0);
		// The tap on (0,0) is ignored: the same piece object stays at (0,0) and the step does not
		// change.
		Tap(match, other);
		EngineLoop.Run(1f);
		Assert.Same(other, grid.getElement(0, 0));
		Assert.Same(step, tutorial.getCurrentTutorialData());

		IElement coconut = grid.getElement(7, 3);
		Assert.Equal(ElementType.BLOCKER_COCOS, coconut.Type);
		// The marked coconut at (7,3) takes the fox: stock goes from 4 to 3, and the coconut,
		// looked up by its token, is gone from the grid.
		Tap(match, coconut);
		EngineLoop.Run(3f);
		Assert.Equal(3, Stock(player, BoosterType.FOX));
		Assert.Null(grid.getElement(coconut.Token));
		Assert.Equal("Woah!", tutorial.tutorialShroudGrid.txtHint.text);
		Assert.True(player.IsTutorialViewed(LevelNumber.LEVEL_4));
		Game.NoScriptErrors();
	}

	[Fact]
	public void HandBoostersFromTheListHitTheirTargetAndSpendOneOfTheStock()
	{
		LevelMapRoot map = Game.LaterRun(17, 11);
		IPlayer player = map.player;
		// Two of each hand booster, so one use of each leaves 1.
		foreach (BoosterType type in new[] { BoosterType.FOX, BoosterType.BIRD, BoosterType.OCTOPUS, BoosterType.SUPER_COLOR })
		{
			player.IncreaseBoosterAsset(type, 2);
		}
		MatchGameRoot match = Level(map, 11, AddHandBoosters);
		EngineLoop.Run(3f);
		Grid grid = Game.Get<Grid>(match);
		HandBoosterSelection selection = Game.Get<HandBoosterSelection>(match);

		// Selecting twice unselects: the tap then spends nothing.
		HandBooster(BoosterType.FOX).OnSelect();
		HandBooster(BoosterType.FOX).OnSelect();
		Assert.True(selection.IsEmpty);
		IElement piece = grid.getElement(2, 2);
		Tap(match, piece);
		EngineLoop.Run(1f);
		Assert.Same(piece, grid.getElement(2, 2));

		// Each booster pairs with a test of whether piece e falls in its hit on target: the fox
		// hits only the target, the bird the target's row, the octopus its column, and the super
		// colour each colourable piece of the target's colour.
		var boosters = new (BoosterType type, Func<IElement, IElement, bool> hits)[]
		{
			(BoosterType.FOX, (target, e) => e == target),
			(BoosterType.BIRD, (target, e) => e.RC.row == target.RC.row),
			(BoosterType.OCTOPUS, (target, e) => e.RC.column == target.RC.column),
			(BoosterType.SUPER_COLOR, (target, e) => e is IElementColorable && ((IElementColorable)e).Color == ((IElementColorable)target).Color),
		};
		foreach (var booster in boosters)
		{
			// The board is read afresh each round, since the booster before has changed the
			// pieces.
			ElementList pieces = new ElementList(100);
			grid.GetTopElements(e => true, pieces);
			// A target whose hit reaches plain pieces only, so no other booster joins in.
			IElement target = pieces.First(t => t is ElementSimple && pieces.Where(e => booster.hits(t, e)).All(e => e is ElementSimple));
			// hit and kept hold tokens, so the checks after the hit look each piece up by token,
			// not by the position it had.
			Token[] hit = pieces.Where(e => booster.hits(target, e)).Select(e => e.Token).ToArray();
			Token[] kept = pieces.Where(e => !booster.hits(target, e)).Select(e => e.Token).ToArray();

			HandBooster(booster.type).OnSelect();
			Assert.Equal(booster.type, selection.Value);
			Tap(match, target);
			EngineLoop.Run(3f);
			// The booster's name is the failure message if the grid is not enabled again after
			// three seconds.
			Assert.True(grid.Enabled, booster.type.ToString());
			Assert.True(selection.IsEmpty);
			Assert.All(hit, token => Assert.Null(grid.getElement(token)));
			// Contains asks only that at least one kept piece is still on the grid, not every one.
			Assert.Contains(kept, token => grid.getElement(token) != null);
			// Each stock goes from 2 to 1, and the item's text follows it.
			Assert.Equal(1, Stock(player, booster.type));
			Assert.Equal("1", HandBooster(booster.type).GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		}
		// Hand boosters spend no moves: after four uses level 11 still has its 20.
		Assert.Equal(20, (int)player.Moves);
		Game.NoScriptErrors();
	}

	[Fact]
	public void PreLevelBoostersToggledInTheLevelDetailApplyAtTheStart()
	{
		LevelMapRoot map = Game.LaterRun(10, 11);
		IPlayer player = map.player;
		BoosterType[] types = { BoosterType.PRE_LEVEL_EXTRA_MOVES, BoosterType.PRE_LEVEL_STRIPE_BOMBS, BoosterType.PRE_LEVEL_SUPER_COLORS };
		foreach (BoosterType type in types)
		{
			player.IncreaseBoosterAsset(type);
		}
		AddLevelDetail();
		// Level 11 is opened through LevelOpenCommand, which shows the detail popup registered by
		// AddLevelDetail.
		Game.Get<LevelOpenCommand>(map).Execute((LevelNumber)11);
		EngineLoop.Run(1f);
		LevelDetailView detail = Find<LevelDetailView>(map);

		// A click turns a button on and a second click off again.
		PreLevelExtraMovesButtonView extraMoves = Find<PreLevelExtraMovesButtonView>(detail);
		extraMoves.OnClick();
		extraMoves.OnClick();
		Assert.Empty(player.GetPreLevelBoosterList());
		Assert.False(extraMoves.GetComponent<UnityEngine.UI.Toggle>().isOn);
		// One click each turns every button on and adds its booster to the pre-level list; both
		// lists are sorted before comparing, so their order is not checked.
		foreach (BoosterButtonView button in detail.GetComponentsInChildren<BoosterButtonView>())
		{
			button.OnClick();
			Assert.True(button.GetComponent<UnityEngine.UI.Toggle>().isOn);
		}
		Assert.Equal(types.OrderBy(t => t), player.GetPreLevelBoosterList().OrderBy(t => t));

		detail.OnPlay();
		EngineLoop.Run(1f);
		MatchGameRoot match = Level(map, 11);
		// Six seconds let the start-of-level boosters land before the board is read.
		EngineLoop.Run(6f);
		Grid grid = Game.Get<Grid>(match);
		// Level 11 starts with 20 moves, as the hand-booster fact shows, so the extra moves add 5:
		// 20 + 5 = 25.
		Assert.Equal(25, (int)player.Moves);
		ElementList pieces = new ElementList(100);
		grid.GetTopElements(e => true, pieces);
		Assert.Contains(pieces, e => e is ElementBoosterStripeHorizontal || e is ElementBoosterStripeVertical);
		Assert.Contains(pieces, e => e is ElementBoosterSuperColor);
		// Once applied, the list is empty and each of the three stocks goes from 1 to 0.
		Assert.Empty(player.GetPreLevelBoosterList());
		Assert.All(types, type => Assert.Equal(0, Stock(player, type)));
		Assert.True(grid.Enabled);
		Game.NoScriptErrors();
	}

	[Fact]
	public void PreLevelStripeBombsWithNoFreePieceToTakeThemAreKeptAndTheLevelStarts()
	{
		// Level 904: every piece is in a cage but the two stripes in the middle.
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		IPlayer player = map.player;
		player.IncreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		player.AddToPreLevelBoosterList(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		MatchGameRoot match = Level(map, 904);
		EngineLoop.Run(6f);
		Assert.Empty(player.GetPreLevelBoosterList());
		// The bombs are not spent: the list is cleared, the stock stays at 1 and the board is
		// enabled.
		Assert.Equal(1, Stock(player, BoosterType.PRE_LEVEL_STRIPE_BOMBS));
		Assert.True(Game.Get<Grid>(match).Enabled);
		Game.NoScriptErrors();
	}

	[Fact]
	public void PreLevelBoosterBoughtWithGemsIsAddedAndTurnedOnAndTooFewGemsOpenTheGemShop()
	{
		LevelMapRoot map = Game.LaterRun(10, 11);
		IPlayer player = map.player;
		// 100 gems to start and no extra moves held, so the click below opens the pre-booster shop
		// rather than toggling.
		player.Gem = 100;
		AddLevelDetail();
		AddShops();
		Game.Get<LevelOpenCommand>(map).Execute((LevelNumber)11);
		EngineLoop.Run(1f);
		LevelDetailView detail = Find<LevelDetailView>(map);

		Find<PreLevelExtraMovesButtonView>(detail).OnClick();
		EngineLoop.Run(1f);
		Find<PreBoosterShopView>(map).boosterItemView.OnItemSelected();
		EngineLoop.Run(1f);
		// Three extra moves cost 65 gems: 100 − 65 = 35 left, and the bought booster is turned on
		// and listed.
		Assert.Equal(35, player.Gem);
		Assert.Equal(3, Stock(player, BoosterType.PRE_LEVEL_EXTRA_MOVES));
		Assert.Null(Find<PreBoosterShopView>(map));
		Assert.Equal("You bought 3 Extra Moves!", Find<PurchaseCongratsView>(map).txtDescription.text);
		Assert.True(Find<PreLevelExtraMovesButtonView>(detail).GetComponent<UnityEngine.UI.Toggle>().isOn);
		Assert.Contains(BoosterType.PRE_LEVEL_EXTRA_MOVES, player.GetPreLevelBoosterList());

		// Stripe bombs cost 50.
		Find<PreLevelBoosterStripeBombButtonView>(detail).OnClick();
		EngineLoop.Run(1f);
		Find<PreBoosterShopView>(map).boosterItemView.OnItemSelected();
		EngineLoop.Run(1f);
		// 35 gems fall short of 50, so the gem shop opens and nothing is spent or listed.
		Assert.NotNull(Find<GemShopView>(map));
		Assert.Equal(35, player.Gem);
		Assert.Equal(0, Stock(player, BoosterType.PRE_LEVEL_STRIPE_BOMBS));
		Assert.DoesNotContain(BoosterType.PRE_LEVEL_STRIPE_BOMBS, player.GetPreLevelBoosterList());
		Game.NoScriptErrors();
	}

	[Fact]
	public void HandBoosterOutOfStockOpensTheBoosterShopAndTheBoughtOneIsSelected()
	{
		LevelMapRoot map = Game.LaterRun(10, 11);
		IPlayer player = map.player;
		player.Gem = 100;
		AddShops();
		MatchGameRoot match = Level(map, 11, AddHandBoosters);
		EngineLoop.Run(3f);

		// No fox is held in this run, so selecting it opens the booster shop.
		HandBooster(BoosterType.FOX).OnSelect();
		EngineLoop.Run(1f);
		BoosterShopView shop = Find<BoosterShopView>(match);
		// The first shop item is the fox pack at 50 gems: 100 − 50 = 50 left and 3 foxes, which
		// the congratulations text calls Hammer.
		Assert.Equal("50", shop.boosterItemView1.txtGemAmount.text);
		shop.boosterItemView1.OnItemSelected();
		EngineLoop.Run(1f);
		Assert.Equal(50, player.Gem);
		Assert.Equal(3, Stock(player, BoosterType.FOX));
		Assert.Equal("You bought 3 Hammer!", Find<PurchaseCongratsView>(match).txtDescription.text);
		Assert.Equal("3", HandBooster(BoosterType.FOX).GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		// After the purchase the fox is already selected, with no second tap.
		Assert.Equal(BoosterType.FOX, Game.Get<HandBoosterSelection>(match).Value);
		Game.NoScriptErrors();
	}
}
