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
	public void StartInjectsTheRootPostsTheLoginAndGoesIntoLevelOne()
	{
		Game.NewRun();
		using (StatsServerStandIn stats = new StatsServerStandIn(Game.FreePort()))
		{
			Environment.SetEnvironmentVariable("MATCHGAME_HOSTS", "stats.example:60000=127.0.0.1:" + stats.Port);
			LevelMapRoot root = Game.StartMap();
			Assert.Same(Game.Get<StatsManager>(root), root.statsManager);
			Assert.Same(Game.Get<IPlayer>(root), root.player);
			EngineLoop.Run(3f);
			Game.NoScriptErrors();
			Assert.Single(stats.Posts("iaslogin"));
			Assert.Equal("match-game", SceneManager.GetActiveScene().name);
			Assert.Equal(1, (int)root.player.LevelNumber);
		}
	}

	[Fact]
	public void EveryBindingOfBothContextsResolves()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		EngineLoop.Run(1f);
		MatchGameRoot match = Game.StartLevel(map, 1);
		EngineLoop.Run(2f);
		// Names tried per type: null for unnamed bindings, then every ElementType, BoosterType and
		// PlayerAssetType value.
		object[] names = new object[] { null }.Concat(Enum.GetValues(typeof(ElementType)).Cast<object>())
			.Concat(Enum.GetValues(typeof(BoosterType)).Cast<object>()).Concat(Enum.GetValues(typeof(PlayerAssetType)).Cast<object>()).ToArray();
		int resolved = 0;
		foreach (IInjectionBinder binder in new[] { Game.Binder(map), Game.Binder(match) })
		{
			foreach (Type type in typeof(LevelMapRoot).Assembly.GetTypes().Concat(new[] { typeof(System.Collections.Generic.Stack<PopupView>) }))
			{
				foreach (object name in names)
				{
					// Open generic types are skipped because no instance can be built for them;
					// only bound type and name pairs are resolved and counted.
					if (!type.ContainsGenericParameters && binder.GetBinding(type, name) != null)
					{
						Assert.NotNull(binder.GetInstance(type, name));
						resolved++;
					}
				}
			}
		}
		// The count is passed as the message, so a failure shows how many bindings resolved.
		Assert.True(resolved > 200, resolved.ToString());
		Game.NoScriptErrors();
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
