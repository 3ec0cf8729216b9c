using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Playing a level: the start from the level detail, a turn,
/// the win, out of moves, the loss and the quit, each entered where its button or caller enters it.
/// Levels shaped for a test (one move, a goal met in one swap) are debug levels of the test data
/// (Data/DebugLevels), which LevelConfig loads while DebugLevelButton.levelNumber is set.
/// </summary>
public class PlayJobTests : IDisposable
{
	public void Dispose()
	{
		DebugLevelButton.levelNumber = 0;
	}

	/// <summary>A later run's map (levels 1 to beaten have scores, so it stays on the map).</summary>
	private static LevelMapRoot Map(int beaten)
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		IPlayer player = Game.Get<IPlayer>(map);
		for (int level = 1; level <= beaten; level++)
		{
			player.SetScore((LevelNumber)level, 100);
		}
		EngineLoop.Run(1f);
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		return map;
	}

	/// <summary>Level n played from the map.</summary>
	private static MatchGameRoot Level(LevelMapRoot map, int n, Action<GameObject> build = null)
	{
		MatchGameRoot match = Game.StartLevel(map, n, build);
		EngineLoop.Run(3f);
		return match;
	}

	/// <summary>A press on a piece's view and a move onto another's, as GridView reads the pointer.</summary>
	private static void Drag(GridView gridView, IElement from, IElement to)
	{
		Point(gridView, from);
		Input.SetMouseButton(0, true);
		EngineLoop.Frame(1f / 30f);
		Point(gridView, to);
		EngineLoop.Frame(1f / 30f);
		Input.SetMouseButton(0, false);
	}

	/// <summary>A tap: press and release on one piece's view.</summary>
	private static void Tap(GridView gridView, IElement element)
	{
		Point(gridView, element);
		Input.SetMouseButton(0, true);
		EngineLoop.Frame(1f / 30f);
		Input.SetMouseButton(0, false);
		EngineLoop.Frame(1f / 30f);
	}

	/// <summary>Debug level 5's one move spent on a match; its goal cannot be met, so OUT_OF_MOVES opens.</summary>
	private static OutOfMovesView SpendTheLastMove(MatchGameRoot match)
	{
		Grid grid = Game.Get<Grid>(match);
		Assert.True(Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(1, 2, ElementLayer.TOP).Token, grid.getElement(2, 2, ElementLayer.TOP).Token)));
		RunUntil(() => UnityEngine.Object.FindObjectOfType<OutOfMovesView>(), 30f);
		EngineLoop.Run(1f);
		return UnityEngine.Object.FindObjectOfType<OutOfMovesView>();
	}

	private static void RunUntil(Func<bool> done, float seconds)
	{
		for (float time = 0f; time < seconds && !done(); time += 1f / 30f)
		{
			EngineLoop.Frame(1f / 30f);
		}
		Assert.True(done());
	}

	private static void Point(GridView gridView, IElement element)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(gridView.getElement(element.Token).transform.position);
	}

	[Fact]
	public void PlayOpensTheLifeShopWithNoLivesElseLoadsTheLevel()
	{
		LevelMapRoot map = Map(7);
		GameObject detailPrefab = Game.Prefab("prefab/popups/LEVEL_DETAIL", typeof(LevelDetailView));
		detailPrefab.GetComponent<LevelDetailView>().friendScoreSectionView = Game.Leaderboard(detailPrefab);
		Game.Prefab("prefab/popups/LIFE_SHOP", typeof(LifeShopView));
		IPlayer player = Game.Get<IPlayer>(map);
		player.LevelNumber = (LevelNumber)8;
		Game.Get<PopupCommand>(map).Execute(PopupType.LEVEL_DETAIL);
		EngineLoop.Run(1f);
		LevelDetailView detail = UnityEngine.Object.FindObjectOfType<LevelDetailView>();

		player.Life = 0;
		detail.OnPlay();
		EngineLoop.Run(2f);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LifeShopView>());
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Assert.True(detail);

		player.Life = 1;
		detail.OnPlay();
		EngineLoop.Run(2f);
		Assert.False(detail);
		Assert.Equal("match-game", SceneManager.GetActiveScene().name);
		Assert.Equal(8, (int)Game.Get<LevelConfig>(map).Data.levelNumber);
		Assert.Equal(8, (int)player.LastPlayedLevelNumber);
		Assert.Equal(1, player.Life);
		Game.NoScriptErrors();
	}

	[Fact]
	public void SwapThatMatchesClearsScoresCascadesAndSpendsAMove()
	{
		LevelMapRoot map = Map(7);
		DebugLevelButton.levelNumber = 8;
		MatchGameRoot match = Level(map, 8);
		Grid grid = Game.Get<Grid>(match);
		IPlayer player = Game.Get<IPlayer>(match);
		GridView gridView = UnityEngine.Object.FindObjectOfType<GridView>();
		IPlayerAsset score = Game.Get<ScoreMeter>(match).playerScore;
		Assert.True(grid.Enabled);

		// Top row 1 2 3 4 / 3 4 1 2 / 1 1 2 3 / stripe 3 4 1: swapping the top two makes nothing.
		IElement first = grid.getElement(0, 0, ElementLayer.TOP);
		Drag(gridView, first, grid.getElement(0, 1, ElementLayer.TOP));
		EngineLoop.Run(2f);
		Assert.Equal(10, (int)player.Moves);
		Assert.Equal(first.Token, grid.getElement(0, 0, ElementLayer.TOP).Token);
		Assert.True(grid.Enabled);

		// Red moved down between two reds: the row clears, the pieces above fall and new ones drop in.
		// (Pieces are pooled, so a cleared piece comes back with a new token: tokens are kept.)
		Token red = grid.getElement(1, 2, ElementLayer.TOP).Token;
		Token above = grid.getElement(0, 0, ElementLayer.TOP).Token;
		Drag(gridView, grid.getElement(red), grid.getElement(2, 2, ElementLayer.TOP));
		EngineLoop.Run(20f);
		Assert.Equal(9, (int)player.Moves);
		Assert.Null(grid.getElement(red));
		Assert.Equal(1, grid.getElement(above).RC.row);
		Assert.True(score.Amount >= 30, score.Amount.ToString());
		Assert.All(Enumerable.Range(0, 16), i => Assert.NotNull(grid.getElement(i / 4, i % 4, ElementLayer.TOP)));
		Assert.True(grid.Enabled);

		// The stripe tapped clears its row, spending a move.
		IElement stripe = grid.getElement(3, 0, ElementLayer.TOP);
		Assert.Equal(ElementType.BOOSTER_STRIPE_HORIZONTAL, stripe.Type);
		Token[] row = Enumerable.Range(0, 4).Select(c => grid.getElement(3, c, ElementLayer.TOP).Token).ToArray();
		Tap(gridView, stripe);
		EngineLoop.Run(20f);
		Assert.Equal(8, (int)player.Moves);
		Assert.All(row, token => Assert.Null(grid.getElement(token)));
		Assert.True(grid.Enabled);
		Game.NoScriptErrors();
	}

	[Fact]
	public void WinTurnsMovesLeftIntoBoostersKeepsTheBestAndOpensTheNextLevel()
	{
		LevelMapRoot map = Map(8);
		IPlayer player = Game.Get<IPlayer>(map);
		player.SetScore((LevelNumber)9, 1);
		player.SetStars((LevelNumber)9, 2);
		GameObject completed = Game.Prefab("prefab/popups/LEVEL_COMPLETED", typeof(LevelCompletedView));
		completed.GetComponent<LevelCompletedView>().friendScoreSectionView = Game.Leaderboard(completed);
		GameObject detail = Game.Prefab("prefab/popups/LEVEL_DETAIL", typeof(LevelDetailView));
		detail.GetComponent<LevelDetailView>().friendScoreSectionView = Game.Leaderboard(detail);
		DebugLevelButton.levelNumber = 9;
		MatchGameRoot match = Level(map, 9);
		Grid grid = Game.Get<Grid>(match);
		IPlayerAsset score = Game.Get<ScoreMeter>(match).playerScore;

		// Three reds of the three the goal asks for, with two of the three moves left.
		Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(1, 2, ElementLayer.TOP).Token, grid.getElement(2, 2, ElementLayer.TOP).Token));
		RunUntil(() => player.Moves < 2, 30f);
		int scoreBeforeBonus = score.Amount;
		RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelCompletedView>(), 30f);
		Assert.Equal(2, (int)player.RemainderMoves);
		Assert.Equal(0, (int)player.Moves);
		Assert.True(player.LastPlayedScore > scoreBeforeBonus, player.LastPlayedScore + " " + scoreBeforeBonus);
		Assert.Equal(1, player.LastPlayedStars);
		Assert.Equal(player.LastPlayedScore, player.GetScore((LevelNumber)9));
		Assert.Equal(2, player.GetStars((LevelNumber)9));

		EngineLoop.Run(3f);
		UnityEngine.Object.FindObjectOfType<LevelCompletedView>().OnNext();
		EngineLoop.Run(5f);
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Assert.Equal(10, (int)player.LevelNumber);
		Assert.False(player.IsLevelLocked((LevelNumber)10));
		EngineLoop.Run(5f);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelDetailView>());
		Game.NoScriptErrors();
	}

	[Fact]
	public void OutOfMovesSellsMovesForGemsAndTheLevelGoesOn()
	{
		LevelMapRoot map = Map(4);
		Game.Go(Game.Prefab("prefab/popups/OUT_OF_MOVES", typeof(OutOfMovesView)), "Illustration");
		Game.Prefab("prefab/popups/GEM_SHOP", typeof(GemShopView));
		DebugLevelButton.levelNumber = 5;
		MatchGameRoot match = Level(map, 5);
		IPlayer player = Game.Get<IPlayer>(match);
		Grid grid = Game.Get<Grid>(match);
		OutOfMovesView outOfMoves = SpendTheLastMove(match);
		Assert.Equal("30", outOfMoves.txtPrice.text);
		Assert.Equal(0, (int)player.Moves);
		Assert.False(grid.Enabled);

		// Too few gems: the gem shop opens and nothing is bought.
		player.Gem = 29;
		outOfMoves.OnPlayOn();
		EngineLoop.Run(1f);
		GemShopView gemShop = UnityEngine.Object.FindObjectOfType<GemShopView>();
		Assert.NotNull(gemShop);
		Assert.Equal(29, player.Gem);
		Assert.Equal(0, (int)player.Moves);
		gemShop.OnCancel();
		EngineLoop.Run(1f);

		player.Gem = 100;
		outOfMoves.OnPlayOn();
		EngineLoop.Run(2f);
		Assert.Equal(70, player.Gem);
		Assert.Equal(5, (int)player.Moves);
		Assert.Equal(1, player.extraMovesCount);
		Assert.False(outOfMoves);
		Assert.True(grid.Enabled);
		Assert.Equal(5, player.Life);
		Assert.Equal("match-game", SceneManager.GetActiveScene().name);
		Game.NoScriptErrors();
	}

	[Fact]
	public void LosingTakesALifeRetryReloadsTheLevelQuitGoesToTheMap()
	{
		LevelMapRoot map = Map(4);
		Game.Go(Game.Prefab("prefab/popups/OUT_OF_MOVES", typeof(OutOfMovesView)), "Illustration");
		Game.Prefab("prefab/popups/LEVEL_FAILED", typeof(LevelFailedView));
		Game.Prefab("prefab/popups/LIFE_SHOP", typeof(LifeShopView));
		DebugLevelButton.levelNumber = 5;
		MatchGameRoot match = Level(map, 5);
		IPlayer player = Game.Get<IPlayer>(map);
		SpendTheLastMove(match).OnClose();
		EngineLoop.Run(2f);
		LevelFailedView failed = UnityEngine.Object.FindObjectOfType<LevelFailedView>();
		Assert.NotNull(failed);
		Assert.Equal(4, player.Life);

		failed.OnReplay();
		EngineLoop.Run(2f);
		Assert.False(match);
		Assert.Equal("match-game", SceneManager.GetActiveScene().name);
		match = Level(map, 5);
		Assert.Equal(1, (int)player.Moves);
		Assert.True(Game.Get<Grid>(match).Enabled);
		Assert.Equal(4, player.Life);

		// Failing with the last life: retry opens the life shop, quit goes back to the map.
		player.Life = 1;
		SpendTheLastMove(match).OnClose();
		EngineLoop.Run(2f);
		failed = UnityEngine.Object.FindObjectOfType<LevelFailedView>();
		Assert.Equal(0, player.Life);
		failed.OnReplay();
		EngineLoop.Run(1f);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LifeShopView>());
		Assert.True(match);
		failed.OnQuit();
		EngineLoop.Run(3f);
		Assert.False(match);
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Assert.Equal(5, (int)player.LevelNumber);
		Assert.Equal(0, player.Life);
		Game.NoScriptErrors();
	}

	[Fact]
	public void QuitFromTheGameMenuTakesALifeAndGoesToTheMap()
	{
		LevelMapRoot map = Map(4);
		Game.Prefab("prefab/popups/QUIT_LEVEL", typeof(QuitLevelView), typeof(Canvas));
		GameMenuView menu = null;
		MatchGameRoot match = Level(map, 5, canvas => menu = Game.Add<GameMenuView>(canvas));
		IPlayer player = Game.Get<IPlayer>(map);

		menu.OnSettingsClicked();
		menu.OnHomeButtonClicked();
		EngineLoop.Run(1f);
		UnityEngine.Object.FindObjectOfType<QuitLevelView>().OnResume();
		EngineLoop.Run(1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<QuitLevelView>());
		Assert.Equal(5, player.Life);
		Assert.True(Game.Get<Grid>(match).Enabled);

		menu.OnSettingsClicked();
		menu.OnHomeButtonClicked();
		EngineLoop.Run(1f);
		UnityEngine.Object.FindObjectOfType<QuitLevelView>().OnQuit();
		EngineLoop.Run(3f);
		Assert.Equal(4, player.Life);
		Assert.False(match);
		Assert.Equal("level-map", SceneManager.GetActiveScene().name);
		Game.NoScriptErrors();
	}
}
