using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The shipped levels: every island level loads and can be won; tutorial levels hold what their tutorials show.</summary>
public class LevelDataTests
{
	/// <summary>The layout descriptors (LevelCSVConfigService's table) that put a goal's element on the board.</summary>
	private static readonly Dictionary<ElementType, string> codes = new Dictionary<ElementType, string>
	{
		{ ElementType.BLOCKER_COCOS, "c" }, { ElementType.JELLY, "j" }, { ElementType.SINKER_TURTLE, "t" }, { ElementType.BLOCKER_CHARGING_FLOWER, "g" },
		{ ElementType.BEE_HONEY, "h" }, { ElementType.COLOR_FLOWER, "f" }, { ElementType.CLAM_PEARL, "[em]" }, { ElementType.BLOCKER_DJEMBE_DRUM, "d" },
		{ ElementType.COLOR_CHANGING, "i" }, { ElementType.EGG_NEST, "q" }, { ElementType.CHEST, "CH" }, { ElementType.KAKAPO, "K(?!F)" },
		{ ElementType.TORCH, "FL" }, { ElementType.CALENDAR, "CA22" }, { ElementType.CACTUS_FLOWER, "CS" }, { ElementType.SPIDER, "SPD" },
		{ ElementType.SPREADING_JELLY, "SPRDJ" }, { ElementType.FRUIT_PLATE, "FRUPLA" }, { ElementType.STONE_ROCK, "STNDBL" },
		{ ElementType.PAPER_LANTERN_LAMP, "PAPLL" }, { ElementType.BUTTERFLY, "LEPERA" },
	};

	[Fact]
	public void EveryIslandLevelLoadsWithGoalsItsColoursBoardOrDropDownsSpawn()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap();
		IPlayer player = map.player;
		LevelConfig config = Game.Get<LevelConfig>(map);
		List<Island> islands = player.GetIslands();
		int hunters = 0, hard = 0;
		// Every level from the first island's start to the last island's end is checked.
		for (int level = islands[0].StartingLevel; level <= islands[islands.Count - 1].EndingLevel; level++)
		{
			Assert.True(config.Load((LevelNumber)level), "level " + level);
			LevelConfigData data = config.Data;
			// One layout cell per comma, so the count must equal rows × columns.
			string[] cells = config.levelLayout.Split(',');
			Assert.Equal(level, (int)data.levelNumber);
			Assert.Equal(data.RowCount * data.ColumnCount, cells.Length);
			Assert.True(data.moves >= 15 && data.starScores[0] > 0, "level " + level);
			Assert.NotEmpty(data.goals);
			foreach (GoalStruct goal in data.goals)
			{
				ElementType type = goal.descriptor.type;
				bool spawns = type == ElementType.SIMPLE ? data.elementColors.Contains(goal.descriptor.color)
					: data.spawnableMechanic.elementType == type || cells.Any(cell => Regex.IsMatch(cell, codes[type]));
				Assert.True(spawns, "level " + level + " goal " + type + " " + goal.descriptor.color);
				// A colour flower has a petal of every colour, and only a piece of that colour takes it.
				Assert.True(type != ElementType.COLOR_FLOWER || data.elementColors.Length == Enum.GetValues(typeof(ElementColor)).Length - 1, "level " + level);
			}
			// The hunter's health is the goals' sum; it attacks every turnFrequency turns with turnCageCount cages.
			bool hunter = data.objectiveType == ObjectiveType.PIRATE;
			Assert.True(!hunter || data.pirate.turnFrequency > 0 && data.pirate.turnCageCount > 0, "level " + level);
			Assert.Equal(hunter, player.IsHunterLevel((LevelNumber)level));
			hunters += hunter ? 1 : 0;
			hard += data.difficulty;
		}
		// Guards against a loop that checked no hunter levels or no difficulty at all.
		Assert.True(hunters > 0 && hard > 0);
	}

	/// <summary>
	/// Level n of a later run that has beaten the levels before it, in the match scene with its hand boosters
	/// and the hunter's objective panel.
	/// </summary>
	private static MatchGameRoot Level(int n)
	{
		LevelMapRoot map = Game.LaterRun(n - 1, n);
		// The kakapo tutorial's arrow.
		Game.Prefab("prefab/" + ViewConstant.KAKAPO_ARROW_PREFAB);
		MatchGameRoot match = Game.StartLevel(map, n, canvas =>
		{
			// The canvas is shrunk before the scene is built.
			canvas.transform.localScale = Vector3.one * 0.01f;
			GameObject item = Game.Prefab("test/hand-booster-item", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Toggle), typeof(HandBoosterAssetView));
			item.GetComponent<UnityEngine.UI.Toggle>().targetGraphic = item.GetComponent<UnityEngine.UI.Image>();
			Game.SetField(canvas.GetComponentInChildren<HandBoosterAssetListView>(true), "Prefab", item);
			Game.AddHunter(canvas);
		});
		EngineLoop.Run(3f);
		return match;
	}

	[Fact]
	public void EachTutorialLevelShowsItsFirstStepOnThePieceOrBoosterItNames()
	{
		foreach (int n in new[] { 6, 10, 15, 17, 148, 172, 178 })
		{
			MatchGameRoot match = Level(n);
			Grid grid = Game.Get<Grid>(match);
			TutorialData step = UnityEngine.Object.FindObjectOfType<TutorialView>().getCurrentTutorialData();
			// The message lists the engine's exceptions, so a missing step shows its cause.
			Assert.True(step != null, "level " + n + ": " + string.Join("\n", EngineLoop.Exceptions));
			Assert.Equal(step.txtHint, UnityEngine.Object.FindObjectOfType<TutorialView>().tutorialShroudGrid.txtHint.text);
			GridView gridView = UnityEngine.Object.FindObjectOfType<GridView>();
			Func<int, int, ElementType, Vector2> at = (row, column, type) =>
			{
				IElement element = grid.getElement(row, column);
				Assert.Equal(type, element.Type);
				// Scaled by GRID_SCALE to compare with the tutorial's rects.
				return gridView.getElement(element.Token).transform.localPosition * ViewConstant.GRID_SCALE;
			};
			ElementList pieces = new ElementList(100);
			grid.GetTopElements(e => true, pieces);
			switch (n)
			{
				case 6:
				case 15:
					BoosterType booster = n == 6 ? BoosterType.BIRD : BoosterType.OCTOPUS;
					Assert.Equal(booster, step.targetBoosterType);
					Assert.NotNull(UnityEngine.Object.FindObjectOfType<HandBoosterAssetListView>().getHandBoosterAssetView(booster));
					break;
				case 10:
					Assert.Equal(ObjectiveType.PIRATE, Game.Get<LevelObjectiveInterface>(match).ObjectiveType);
					Transform hunter = UnityEngine.Object.FindObjectOfType<HunterView>().transform;
					// The tutorial rect sits 80 above the hunter.
					Assert.Equal(new Vector2(hunter.localPosition.x, hunter.localPosition.y + 80f), step.centerRects[0]);
					break;
				case 17:
					Assert.Equal(at(0, 2, ElementType.SINKER_TURTLE), step.centerRects[0]);
					break;
				case 148:
					Assert.Equal(at(2, 3, ElementType.EGG), step.centerRects[0]);
					Assert.Equal(at(8, 3, ElementType.EGG_NEST), step.centerRects[6]);
					break;
				case 172:
					Assert.Contains(pieces, e => e.Type == ElementType.KAKAPO);
					Assert.Contains(pieces, e => e.Type == ElementType.KAKAPO_FEATHER);
					break;
				case 178:
					Assert.Equal(5, pieces.Count(e => e.Type == ElementType.TORCH));
					break;
			}
			Game.NoScriptErrors();
		}
	}
}
