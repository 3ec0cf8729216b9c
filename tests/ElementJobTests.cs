using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Special pieces in play (issue 14): blockers hit by a match beside them, collectables that fall
/// to the bottom, chargers and spawners. Levels 921-923 are test data (tests/Data/Levels).
/// </summary>
public class ElementJobTests
{
	/// <summary>
	/// Level n played from the map, its canvas scaled as a camera canvas is, with the views that the
	/// element prefabs hold and the drum's note.
	/// </summary>
	private static MatchGameRoot Level(int n)
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Game.StartLevel(map, n, canvas =>
		{
			canvas.transform.localScale = Vector3.one * 0.01f;
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_DJEMBE_DRUM_VIEW_PREFAB, typeof(ElementDrumView));
			Game.Prefab("prefab/drum-note", typeof(UnityEngine.UI.Image));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_FLOWER_COLOR_VIEW_PREFAB, typeof(ElementFlowerColorView));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_TURTLE_VIEW_PREFAB, typeof(ElementTurtleView));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_NEST_VIEW_PREFAB, typeof(ElementNestView));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_NEST_EGG_VIEW_PREFAB, typeof(ElementNestEggView));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_ICE_GENERATOR_VIEW_PREFAB, typeof(ElementIceGeneratorView));
			Game.Prefab("prefab/" + ViewConstant.ELEMENT_ICE_VIEW_PREFAB, typeof(ElementIceView));
		});
		EngineLoop.Run(3f);
		Assert.True(Game.Get<Grid>(match).Enabled);
		return match;
	}

	/// <summary>Swaps two cells and runs frames until the grid is enabled again.</summary>
	private static void Play(MatchGameRoot match, int row1, int column1, int row2, int column2)
	{
		Grid grid = Game.Get<Grid>(match);
		Assert.True(Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(row1, column1).Token, grid.getElement(row2, column2).Token)));
		for (float time = 0f; time < 10f && !grid.Enabled; time += 1f / 30f)
		{
			EngineLoop.Frame(1f / 30f);
		}
		Assert.True(grid.Enabled);
		Game.NoScriptErrors();
	}

	private static int Collected(MatchGameRoot match, ElementType type)
	{
		return Game.Get<LevelObjectiveInterface>(match).assertGoal(new ElementDescriptor(type)).ToGoalData().fact;
	}

	private static int Count(Grid grid, ElementType type)
	{
		return grid.findTopElements(e => e.Type == type).Count;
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
