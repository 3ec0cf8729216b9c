using System.Collections.Generic;
using System.Linq;
using strange.extensions.pool.api;
using UnityEngine;
using Xunit;

/// <summary>The rules of the model types that the jobs rest on, on the program's own objects.</summary>
public class ModelTests
{
	private static MatchGameRoot LevelOne()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Game.StartLevel(map, 1);
		EngineLoop.Run(2f);
		return match;
	}

	private static void Paint(Grid grid, ElementColor color, params int[] cells)
	{
		for (int i = 0; i < cells.Length; i += 2)
		{
			((IElementColorable)grid.getElement(cells[i], cells[i + 1])).Color = color;
		}
	}

	[Fact]
	public void CrossingRunsMakeOneGroupShapedByWhereTheyCross()
	{
		MatchGameRoot match = LevelOne();
		Grid grid = Game.Get<Grid>(match);
		ElementMatchesFinder finder = Game.Get<ElementMatchesFinder>(match);

		// The crossing at an end of both runs is an L.
		Paint(grid, ElementColor.GREEN, 2, 0, 3, 0, 4, 0, 4, 1, 4, 2);
		ElementMatches l = finder.FindAll().Single();
		Assert.Equal(5, l.Count);
		Assert.Equal(MatchShape.L_SHAPE, l.Shape);
		// Found from the row's far end, past the corner, it is still an L.
		Assert.Equal(MatchShape.L_SHAPE, finder.Find(grid.getElement(4, 2)).Shape);

		// Crossing the middle of the row is a T, which stays a row match.
		Paint(grid, ElementColor.YELLOW, 2, 0, 3, 0);
		Paint(grid, ElementColor.GREEN, 2, 1, 3, 1);
		ElementMatches t = finder.FindAll().Single();
		Assert.Equal(5, t.Count);
		Assert.Equal(MatchShape.HORIZONTAL, t.Shape);
		Assert.Equal(MatchShape.HORIZONTAL, finder.Find(grid.getElement(4, 2)).Shape);

		// A column found from its foot, crossed by a row at its top, is an L.
		Paint(grid, ElementColor.YELLOW, 3, 1, 4, 1, 4, 2);
		Paint(grid, ElementColor.GREEN, 2, 0, 3, 0, 2, 2);
		Assert.Equal(MatchShape.L_SHAPE, finder.Find(grid.getElement(4, 0)).Shape);
	}

	[Fact]
	public void AnElementPoolMakesAheadAndHandsBackWhatWasReturned()
	{
		MatchGameRoot match = LevelOne();
		IPool pool = Game.Binder(match).GetInstance<IPool>(ElementType.BLOCKER_COCOS);
		pool.Add(2);
		Assert.Equal(2, pool.available);
		IElement first = (IElement)pool.GetInstance();
		Assert.Equal(ElementType.BLOCKER_COCOS, first.Type);
		pool.ReturnInstance(first);
		Assert.Same(first, pool.GetInstance());
		Assert.Equal(1, pool.available);
	}

	[Fact]
	public void LevelNumbersCountAndReadAsThePlainNumber()
	{
		LevelNumber level = LevelNumber.parse("12");
		level++;
		Assert.Equal("Data/Levels/14", System.IO.Path.Combine("Data/Levels", (level + 1).ToString()));
		Assert.True(level - 3 < LevelNumber.LEVEL_15 && (int)(level - 3) == LevelNumber.Level10);
		Assert.Equal(MapNumber.Stage02, MapNumber.ONE + 1);
	}
}
