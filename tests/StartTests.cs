using System;
using System.Linq;
using System.Reflection;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunGoesFromTheMapIntoLevelOne()
	{
		Game.NewRun();
		LevelMapRoot root = Game.StartMap();
		EngineLoop.Run(3f);
		Game.NoScriptErrors();
		Assert.Equal("match-game", SceneManager.GetActiveScene().name);
		Assert.Equal(1, (int)Game.Get<IPlayer>(root).LevelNumber);
	}

	[Fact]
	public void LevelStartsFromItsLayout()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Game.StartLevel(map, 1);
		EngineLoop.Run(3f);
		Game.NoScriptErrors();
		Grid grid = Game.Get<Grid>(match);
		Assert.Equal(5, grid.RowCount);
		Assert.Equal(ElementColor.ORANGE, (ElementColor)grid.getElement(3, 2).toElementData().color);
		Assert.Equal(20, (int)Game.Get<IPlayer>(match).Moves);
		Assert.True(grid.Enabled);
	}
}
