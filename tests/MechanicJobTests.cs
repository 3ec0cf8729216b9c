using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Special pieces in play: underlays under a match, cages and ice freeing their piece,
/// the hunter beaten, blockers hit by a match beside them, collectables that fall to the bottom,
/// chargers and spawners. Levels 901-903 and 921-923 (tests/Data) are played from the map with real
/// swaps; grid row 0 is the top.
/// </summary>
public class MechanicJobTests
{
	/// <summary>
	/// Level n played from the map. The canvas renders
	/// through the camera, so it is scaled as Unity scales such a canvas and pieces fall quickly.
	/// </summary>
	private static MatchGameRoot Level(int n, Action<GameObject> build = null)
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Game.StartLevel(map, n, canvas =>
		{
			canvas.transform.localScale = Vector3.one * 0.01f;
			if (build != null)
			{
				build(canvas);
			}
		});
		Settle(Game.Get<Grid>(match));
		return match;
	}

	/// <summary>Runs frames until the grid takes a swap again.</summary>
	private static void Settle(Grid grid)
	{
		for (float time = 0f; time < 20f && !grid.Enabled; time += 1f / 30f)
		{
			EngineLoop.Frame(1f / 30f);
		}
		Assert.True(grid.Enabled);
		Game.NoScriptErrors();
	}

	/// <summary>A swap, then frames until the grid takes the next one.</summary>
	private static void Play(MatchGameRoot match, int row1, int column1, int row2, int column2)
	{
		Swap(match, row1, column1, row2, column2);
		Settle(Game.Get<Grid>(match));
	}

	private static void Swap(MatchGameRoot match, int row1, int column1, int row2, int column2)
	{
		Grid grid = Game.Get<Grid>(match);
		Assert.True(Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(row1, column1, ElementLayer.TOP).Token, grid.getElement(row2, column2, ElementLayer.TOP).Token)));
		EngineLoop.Frame(1f / 30f);
	}

	/// <summary>A press on a piece's view and a move onto another's, as GridView reads the pointer.</summary>
	private static void Drag(GridView gridView, IElement from, IElement to)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(gridView.getElement(from.Token).transform.position);
		Input.SetMouseButton(0, true);
		EngineLoop.Frame(1f / 30f);
		Input.mousePosition = Camera.main.WorldToScreenPoint(gridView.getElement(to.Token).transform.position);
		EngineLoop.Frame(1f / 30f);
		Input.SetMouseButton(0, false);
		EngineLoop.Frame(1f / 30f);
	}

	private static int Rest(MatchGameRoot match, ElementType type)
	{
		return Game.Get<LevelObjectiveInterface>(match).getGoalRest(new ElementDescriptor(type));
	}

	private static int Collected(MatchGameRoot match, ElementType type)
	{
		return Game.Get<LevelObjectiveInterface>(match).assertGoal(new ElementDescriptor(type)).ToGoalData().fact;
	}

	private static int Count(Grid grid, ElementType type, ElementLayer layer = ElementLayer.TOP)
	{
		return Enumerable.Range(0, grid.RowCount * grid.ColumnCount).Count(i => grid.getElement(i / grid.ColumnCount, i % grid.ColumnCount, layer)?.Type == type);
	}

	[Fact]
	public void JellyAndHoneyClearUnderAMatchAndGrassSpreadsThrough()
	{
		// Top row: red on jelly, red on honey, blue, orange, purple on grass.
		MatchGameRoot match = Level(901);
		Grid grid = Game.Get<Grid>(match);

		// Red brought up beside them clears the three reds and the jelly and honey under them.
		Play(match, 0, 2, 1, 2);
		Assert.Null(grid.getElement(0, 0, ElementLayer.SUBSTATE));
		Assert.Null(grid.getElement(0, 1, ElementLayer.SUBSTATE));
		Assert.Equal(0, Rest(match, ElementType.JELLY));
		Assert.Equal(0, Rest(match, ElementType.BEE_HONEY));

		// Purples down the right column from the grass: the grass spreads under the other two.
		Play(match, 2, 3, 2, 4);
		Assert.Equal(3, Count(grid, ElementType.SPREADING_JELLY, ElementLayer.SUBSTATE));
		Assert.Equal(7, Rest(match, ElementType.SPREADING_JELLY));
		Game.NoScriptErrors();
	}

	[Fact]
	public void CagesAndIceFreeTheirPieceOnAMatchTheSteelCageOnABooster()
	{
		// Bottom row: cage on red, orange, ice on red, red, steel cage; a vertical stripe
		// two cells above the steel cage.
		MatchGameRoot match = Level(902);
		Grid grid = Game.Get<Grid>(match);
		IPlayer player = Game.Get<IPlayer>(match);
		Token red = ((IElementCageable)grid.getElement(4, 0, ElementLayer.TOP)).getProtegee().Token;
		Token iced = ((IElementCageable)grid.getElement(4, 2, ElementLayer.TOP)).getProtegee().Token;
		Token steeled = ((IElementCageable)grid.getElement(4, 4, ElementLayer.TOP)).getProtegee().Token;

		// Reds matched in the row above break the cage and the ice; their reds take the cells.
		Play(match, 3, 2, 2, 2);
		Assert.Equal(red, grid.getElement(4, 0, ElementLayer.TOP).Token);
		Assert.Equal(iced, grid.getElement(4, 2, ElementLayer.TOP).Token);
		Assert.Equal(0, Count(grid, ElementType.CAGE) + Count(grid, ElementType.ICE));

		// The freed red is played by hand into the bottom row's reds; the steel cage beside holds.
		Drag(UnityEngine.Object.FindObjectOfType<GridView>(), grid.getElement(red), grid.getElement(4, 1, ElementLayer.TOP));
		Settle(grid);
		Assert.Null(grid.getElement(red));
		Assert.Equal(8, (int)player.Moves);
		Assert.Equal(ElementType.STEELCAGE, grid.getElement(4, 4, ElementLayer.TOP).Type);

		// The stripe fired down the column breaks the steel cage.
		Play(match, 2, 4, 3, 4);
		Assert.Equal(steeled, grid.getElement(4, 4, ElementLayer.TOP).Token);
		Game.NoScriptErrors();
	}

	[Fact]
	public void HunterCagesAfterTwoTurnsWithoutRedsAndIsBeatenBySixReds()
	{
		MatchGameRoot match = Level(903, canvas =>
		{
			GameObject completed = Game.Prefab("prefab/popups/LEVEL_COMPLETED", typeof(LevelCompletedView));
			completed.GetComponent<LevelCompletedView>().friendScoreSectionView = Game.Leaderboard(completed);
			Game.AddHunter(canvas);
		});
		Grid grid = Game.Get<Grid>(match);
		LevelObjectiveInterface objective = Game.Get<LevelObjectiveInterface>(match);
		Assert.IsType<LevelObjectivePirate>(objective);

		// Blues, then oranges, in the top rows: on the second turn the hunter cages two pieces.
		Play(match, 1, 2, 0, 2);
		Assert.Equal(0, Count(grid, ElementType.CAGE));
		Play(match, 0, 3, 0, 4);
		Assert.Equal(2, Count(grid, ElementType.CAGE));

		// Three reds in the bottom row break the cage beside them; three more beat the hunter.
		Play(match, 5, 2, 4, 2);
		Assert.Equal(1, Count(grid, ElementType.CAGE));
		Assert.False(objective.checkOnCleared());
		Swap(match, 3, 3, 3, 4);
		for (float time = 0f; time < 30f && !UnityEngine.Object.FindObjectOfType<LevelCompletedView>(); time += 1f / 30f)
		{
			EngineLoop.Frame(1f / 30f);
		}
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelCompletedView>());
		Assert.True(Game.Get<IPlayer>(match).SuccessfullyBeatLastLevel);
		Game.NoScriptErrors();
	}

	[Fact]
	public void BlockersBesideAMatchAreHitAsTheirClassesSay()
	{
		// Row 1 reds 1 1 2 1: the swap makes three reds over the stone head, the drum and the flower.
		MatchGameRoot match = Level(921);
		Grid grid = Game.Get<Grid>(match);
		IElement stoneHead = grid.getElement(2, 0), drum = grid.getElement(2, 1);
		ElementColorFlower flower = (ElementColorFlower)grid.getElement(2, 2);
		Assert.Equal(6, flower.GetCharge());

		Play(match, 1, 2, 1, 3);
		Assert.Equal(9, (int)Game.Get<IPlayer>(match).Moves);
		Assert.Same(stoneHead, grid.getElement(2, 0));
		Assert.Same(drum, grid.getElement(2, 1));
		Assert.Equal(1, Collected(match, ElementType.BLOCKER_DJEMBE_DRUM));
		Assert.Same(flower, grid.getElement(2, 2));
		Assert.Equal(5, flower.GetCharge());
		Assert.DoesNotContain(ElementColor.RED, flower.ColorPetals);
	}

	[Fact]
	public void TurtleAndEggFallingToTheBottomAreCollected()
	{
		// The bottom row's reds clear under the turtle and the egg, which fall onto the bottom row.
		MatchGameRoot match = Level(922);
		Grid grid = Game.Get<Grid>(match);
		Token turtle = grid.getElement(3, 1).Token, egg = grid.getElement(3, 2).Token;

		Play(match, 4, 2, 4, 3);
		Assert.Equal(9, (int)Game.Get<IPlayer>(match).Moves);
		Assert.Null(grid.getElement(turtle));
		Assert.Equal(1, Collected(match, ElementType.SINKER_TURTLE));
		Assert.Null(grid.getElement(egg));
		Assert.Equal(0, Count(grid, ElementType.SINKER_TURTLE) + Count(grid, ElementType.EGG));
	}

	[Fact]
	public void IceGeneratorSpreadsUnlessHitAndNestCatchesEggsThatDropIn()
	{
		// The generator sits top right; the egg at (2,2) over the nest (two eggs of three) at (4,2).
		MatchGameRoot match = Level(923);
		Grid grid = Game.Get<Grid>(match);
		Token nest = grid.getElement(4, 2).Token, egg = grid.getElement(2, 2).Token;

		// Three reds beside the generator: a hit generator holds the ice back that turn.
		Play(match, 0, 2, 1, 2);
		Assert.Equal(0, Count(grid, ElementType.ICE));
		Assert.Equal(ElementType.EGG, grid.getElement(egg).Type);

		// Three reds away from it under the egg: ice spreads next to the generator, the egg drops
		// into the nest, which is full and leaves for its goal, and a new egg drops in from the top.
		Play(match, 3, 2, 3, 3);
		Assert.Equal(8, (int)Game.Get<IPlayer>(match).Moves);
		Assert.Equal(ElementType.ICE, grid.getElement(0, 3).Type);
		Assert.Equal(1, Count(grid, ElementType.ICE));
		Assert.Null(grid.getElement(egg));
		Assert.Null(grid.getElement(nest));
		Assert.Equal(1, Collected(match, ElementType.EGG_NEST));
		Assert.Equal(1, Count(grid, ElementType.EGG));
	}
}
