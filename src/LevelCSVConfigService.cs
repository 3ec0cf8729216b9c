/*
 * Builds a match-game level from its injected configuration: moves, star scores, goals, the cell
 * grid and mechanic settings, then signals completion. request starts a coroutine on the context
 * view's MatchGameRoot, which waits one second, applies these settings and calls the handler
 * stored by onComplete. The layout is CSV text in which each field describes one cell, and each
 * field is tested against every regular expression built in the constructor, with each matching
 * pattern running its cast action on that cell. Cast actions create elements through the element
 * creator or a mechanic and place them with setCellElement, which nests cageable elements around
 * what they protect. Matchable elements without a fixed colour are recorded so validateGrid can
 * re-create them until none of them forms a match on the starting board.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LINQtoCSV;
using strange.extensions.context.api;
using strange.extensions.injector;
using UnityEngine;

public class LevelCSVConfigService : ILevelConfigService
{
    /// <summary>
    /// The root object whose MatchGameRoot component runs the loading coroutine; request does
    /// nothing when that component is missing.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    [Inject]
    public LevelObjectiveInterface levelObjective { get; set; }

    [Inject]
    public LevelConfig levelConfig { get; set; }
    [Inject]
    public Grid grid { get; set; }
    [Inject]
    public IPlayer player { get; set; }
    [Inject]
    public ViewInterface viewInterface { get; set; }
    [Inject]
    public ElementCreator elementCreator { get; set; }
    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    /// <summary>
    /// Several properties share a type and are told apart only by their ElementType injection key:
    /// two MechanicSinker instances for turtle and snail, and three MechanicSpreadableAbstract
    /// instances for clam, cactus and geyser.
    /// </summary>
    [Inject(ElementType.SINKER_TURTLE)]
    public MechanicSinker mechanicSinkerTurtle { get; set; }
    [Inject(ElementType.SINKER_SNAIL)]
    public MechanicSinker mechanicSinkerSnail { get; set; }
    [Inject]
    public MechanicChargingFlower mechanicChargingFlower { get; set; }
    [Inject]
    public MechanicBeeHoney mechanicBeeHoney { get; set; }
    [Inject]
    public MechanicCellTrack mechanicCellTrack { get; set; }
    [Inject(ElementType.CLAM)]
    public MechanicSpreadableAbstract mechanicClamPearl { get; set; }
    [Inject]
    public MechanicColorChanging mechanicColorChanging { get; set; }
    [Inject]
    public MechanicChargingCrystal mechanicChargingBomb { get; set; }
    [Inject]
    public MechanicSurpriseBox mechanicSurpriseBox { get; set; }
    [Inject]
    public MechanicIce mechanicIce { get; set; }
    [Inject]
    public MechanicEggNest mechanicEggNest { get; set; }
    [Inject]
    public MechanicKakapoFeather mechanicKakapoFeather { get; set; }
    [Inject]
    public MechanicTorch mechanicTourch { get; set; }
    [Inject]
    public MechanicCalendar mechanicCalendar { get; set; }
    [Inject(ElementType.CACTUS)]
    public MechanicSpreadableAbstract mechanicCactus { get; set; }
    [Inject]
    public MechanicCactusFlower mechanicCactusFlower { get; set; }
    [Inject(ElementType.GEYSER)]
    public MechanicSpreadableAbstract mechanicGeyser { get; set; }
    [Inject]
    public MechanicSpider mechanicSpider { get; set; }
    [Inject]
    public MechanicSpreadingGrass mechanicSpreadingGrass { get; set; }
    [Inject]
    public MechanicPaperLanternLamp mechanicPaperLanternLamp { get; set; }
    [Inject]
    public MechanicButterfly mechanicButterfly { get; set; }

    /// <summary>
    /// Compiled pattern to cast action, built once in the constructor and walked by castCell for
    /// every cell.
    /// </summary>
    private CellCastByDescriptorPatternMap cellCastByDescriptorPatternMap;
    private GoalElementTypeByDescriptorMap goalElementTypeByDescriptorMap;
    // Key: Cell holder, Value: Function which used for create solid possible element
    private Dictionary<CellHolder, ElementCreateFunc> elementCreateFuncByCellHolderMap;

    /// <summary>
    /// Set by onComplete and invoked at the end of routine; while null, nothing is notified. Only
    /// the last handler passed is kept.
    /// </summary>
    private Action onCompleteHandler;

    /// <summary>
    /// Matches one run of digits; parseNumber uses its first match and parseNumberList all of them,
    /// so "T1C2" gives 1 and [1, 2].
    /// </summary>
    private Regex numberRegex = new Regex(@"\d+");
    /// <summary>
    /// The named group captures one character from the class made of R, comma and A–D, which
    /// ParsePaperLanternLampColor turns into an enum value.
    /// </summary>
    private Regex PaperLanternLampColorPattern = new Regex(@"PAPLL(?<color>[R,A-D])");

    /// <summary>
    /// Only builds lookup tables; injected properties are set after construction, so none of them
    /// may be used here.
    /// </summary>
    public LevelCSVConfigService()
    {
        // Filled by createElement while cells are cast and emptied by validateGrid, so it holds
        // entries only during one grid build.
        elementCreateFuncByCellHolderMap = new Dictionary<CellHolder, ElementCreateFunc>();
        // Keys are pattern strings, so a repeated pattern would make this initializer throw at
        // construction. Patterns are not anchored at the start, so each can match anywhere in a
        // cell's field and one field can trigger several actions. Letters are case sensitive: "t"
        // is a turtle while "T" starts a track. Paired patterns split a letter followed by a digit
        // from one followed by a non-digit or the field's end; for "b2" only "b[\d]" matches and
        // setBush receives "b2". The track patterns must reach the end of the field and exclude H
        // and S, so "TH" and "TS" cast no track.
        var cellCastByDescriptorPatternAssoc = new Dictionary<string, CellCastAction> {
            // Patterns should only care about Descriptor
            //      (i.e. element remainderss like counter remainders are irrelevant)

            // Cells without "_" are dropped
            {"_", dropCell},
            // Cell with anticlockwise track, assign track[1] or track[1,X]
            {@"T[\d]?[<](C[\d]+|[^C<\d]?)(\s*$)", setTrackAnticlockwised},
            // Cell with clockwise track, assign track[1] or track[1,X]
            {@"T[\d]?(C[\d]+|[^C<\dHS]?)(\s*$)", setTrackClockwised},
            // Cell with simple elements, assign simple element with color
            {@"[.](([\d]?)|(\s*$))", setSimpleElement},
            // Cell with stripe(vertical) booster, assign booster[1]
            {@"\^[\d]?", setBoosterStripeVertical},
            // Cell with stripe(horizontal) booster, assign booster[2]
            {@">[\d]?", setBoosterStripeHorizontal},
            // Cell with diagonals booster, assign booster[5]
            {@"@[\d]?", setBoosterDiagonals},
            // Cell with square booster, assign booster[3]
            {@"o[\d]?", setBoosterSquare},
            // Cell with jelly, assign jelly
            {@"j", setJelly},
            // Cell with super color booster, assign booster [4]
            {@"r", setBoosterSuperColor},
            // Cell with cocos, assign cocos
            {"c", setCocos},
            // Cell with bush, assign bush
            {@"b([^\d]|(\s*$))", setBush},
            {@"b[\d]", setBush},
            // Cell with stone, assign stone
            {@"n([^\d]|(\s*$))", SetStone},
            {@"n[\d]", SetStone},
            // Cell with sinker turtle, assign turtle
            {@"t", setSinkerTurtle},
            // Cell with sinker snail, assign snail
            {@"s", setSinkerSnail},
            // Cell with cage, assign cage
            {@"p", setCage},
            // Cell with steel cage, assign steel cage
            {@"l", setSteelCage},
            // Cell with stone head, assign stone head
            {@"u", setStoneHead},
            // Cell with djembe drum, assign djembe drum
            {@"d", setDjembeDrum},
            // Cell with charging willie, assign willie
            {@"g([^\d]|(\s*$))", setChargingFlower},
            {@"g[\d]", setChargingFlower},
            // Cell with bee, assign bee
            {@"a", setBee},
            // Cell with honey queen, assign honey
            {@"h", setBeeHoney},
            // Cell with flower colored
            {@"f", setFlowerColor},
            // Cell with clam, assigin clam
            {@"m([^\d]|(\s*$))", setClam},
            {@"m[\d]", setClam},
            // Cell with clam with pearl
            {@"e", setClamPearl},
            // Cell with changing bomb, assign changing tile bomb
            {@"i([^\d]|(\s*$))", setChangingColor},
            {@"i[\d]", setChangingColor},
            // Cell with charging bomb, assign charging bomb
            {@"O([^\d]|(\s*$))", setChargingCrystal},
            {@"O[\d]", setChargingCrystal},
            // Cell with surprise box, assing surprise box
            {@"w", setSurpriseBox},
            // Cell with tutorial highlight boosters
            {"TH", setTutorialHighlight},
            // Cell with tutorial swipe boosters
            {"TS", setTutorialSwipe},
            // Cell with ice, assign ice
            {"y", setIce},
            // Cell with ice generator, assign ice generator
            {"z", setIceGenerator},
            // Cell with eggnest, assign nest SP
            {@"q([^\d]|(\s*$))", setNest},
            {@"q[\d]", setNest},
            // Cell with nested egg, assign nest LP
            {@"k", setNestEgg},
            // Cell with chest, assign chest
            {@"CH([^\d]|(\s*$))", SetChest},
            {@"CH[\d]", SetChest},
            // Cell with kakapo, assign kakapo
            {@"K([^(\dF)]|(\s*$))", SetKakapo},
            {@"K[\d]", SetKakapo},
            // Cell with kakapo feather, assign kakapo feather
            {@"KF([^\d]|(\s*$))", SetKakapoFeather},
            {@"KF[\d]", SetKakapoFeather},
            // Cell with torch, assign torch
            {@"FL([^\d]|(\s*$))", SetTorch},
            {@"FL[\d]", SetTorch},
            // Cell with calendar, assign calendar
            {@"CA22", SetCalendar},
            // Cell with cactus, assign cactus
            {@"CS([^(\dF)]|(\s*$))", SetCactus},
            {@"CS[\d]", SetCactus},
            // Cell with cactus flower, assign cactus flower
            {@"CSF([^\d]|(\s*$))", SetCactusFlower},
            {@"CSF[\d]", SetCactusFlower},
            // Cell with geyser, assign geyser
            {@"GSR([^\d]|(\s*$))", SetGeyser},
            {@"GSR[\d]", SetGeyser},
            // Cell with spider, assign spider
            {@"SPD", SetSpider},
            // Cell with plank, assign plank
            {@"PLN([^\d]|(\s*$))", SetSpiderPlank},
            {@"PLN[\d]", SetSpiderPlank},
            // Cell with spreading grass, assign grass
            {@"SPRDJ", SetSpreadingGrass},
            // Cell with jelly chain, assign jelly chain
            {@"JP([^\d]|(\s*$))", SetJellyChain},
            {@"JP[\d]", SetJellyChain},
            // Cell with fruit plate, assign fruit plate
            {@"FRUPLA", SetFruitPlate},
            // Cell with stone rock, assign stone rock
            {@"STNDBL([^\d]|(\s*$))", SetStoneRock},
            {@"STNDBL[\d]", SetStoneRock},
            // Cell with paper lantern lamp, assign paper lantern lamp
            {@"PAPLL[R,A-D]([^\d]|(\s*$))", SetPaperLanternLamp},
            {@"PAPLL[R,A-D][\d]", SetPaperLanternLamp},
            // Cell with butterfly, assign butterfly
            {@"LEPERA([^\d]|(\s*$))", SetButterfly},
            {@"LEPERA[\d]", SetButterfly},
        };

        // Each pattern string is compiled once here rather than on every cell.
        cellCastByDescriptorPatternMap = createCellCastByDescriptorPatternMap(cellCastByDescriptorPatternAssoc);
    }

    /// <summary>
    /// Copies each pair into a map keyed by compiled Regex. Regex keys compare by reference, so the
    /// string-keyed source dictionary is what keeps patterns unique.
    /// </summary>
    private CellCastByDescriptorPatternMap createCellCastByDescriptorPatternMap(IDictionary<string, CellCastAction> dictionary)
    {
        var map = new CellCastByDescriptorPatternMap();
        foreach (var item in dictionary)
        {
            map.Add(new Regex(item.Key), item.Value);
        }
        return map;
    }

    /// <summary>
    /// Loading is asynchronous: the handler from onComplete is read only when the routine ends, so
    /// it may be registered after this call as long as that happens before the one-second wait is
    /// over. Without a MatchGameRoot nothing loads and the handler never runs.
    /// </summary>
    public void request()
    {
        var root = contextView.GetComponent<MatchGameRoot>();
        if (root != null)
        {
            root.StartCoroutine(routine());
        }
    }

    IEnumerator routine()
    {
        // WaitForSeconds counts scaled game time, so the rest of the setup starts one game second
        // later.
        yield return new WaitForSeconds(1f);

        // A configured move count of zero or less still gives the player one move; 0 becomes 1.
        player.Moves = (PlayerMoves)Math.Max(1, levelConfig.Data.moves);
        viewInterface.onScoreSetup(levelConfig.Data.starScores);

        // initLevelObjective clears any earlier goals before adding this level's.
        initLevelObjective(levelConfig.Data);

        LoadGrid();
        // The spawnable lookup and its column filter work on the grid that LoadGrid has just
        // built, so these calls must follow it.
        configureSpawnableMechanic(levelConfig.Data.spawnableMechanic);
        configureSurpriseMechanic(levelConfig.Data.surpriseBoxMechanic);

        createHandBoosterAssets(player.LevelNumber);

        // Runs only after goals, grid, mechanics and hand boosters are all set up.
        if (onCompleteHandler != null)
        {
            onCompleteHandler();
        }
    }

    /// <summary>
    /// Available colours are registered before any cell is cast, so they are in place for every
    /// element the casts create.
    /// </summary>
    public void LoadGrid()
    {
        elementCreator.SetAvaialableColors(levelConfig.Data.elementColors);

        // ASCII encoding turns any non-ASCII character in the layout into '?', which then reaches
        // the patterns as an ordinary character.
        var fileByte = Encoding.ASCII.GetBytes(levelConfig.levelLayout);
        using (var reader = new StreamReader(new MemoryStream(fileByte)))
        {
            // No header row and comma separators, so every field on a line is treated as a cell
            // descriptor; parsing uses the en-US culture.
            CsvContext context = new CsvContext();
            CsvFileDescription inputFileDescription = new CsvFileDescription
            {
                FileCultureName = "en-US",
                FirstLineHasColumnNames = false,
                SeparatorChar = ','
            };

            // The records are enumerated inside the using block, so the reader is still open while
            // rows are read.
            IEnumerable<DataRow> records = context.Read<DataRow>(reader, inputFileDescription);

            // Each row goes to initGrid on its own; a row with fewer fields than the grid has
            // cells is skipped there, and each accepted row runs grid.init and a full build again.
            foreach (var dataRow in records)
            {
                initGrid(dataRow);
            }
        }
    }

    /// <summary>
    /// Stores one callback; a second call replaces the first.
    /// </summary>
    public void onComplete(Action onCompleteAction)
    {
        onCompleteHandler = onCompleteAction;
    }

    /// <summary>
    /// Unlocks four hand boosters at thresholds 3, 6, 15 and 17, each met when the player's score
    /// list holds that many entries or the level number reaches it. For level 7 with two recorded
    /// scores, 6 is met but 15 is not, so FOX and BIRD are set. Entries are written by type into
    /// handBoosterAssets, replacing earlier ones.
    /// </summary>
    void createHandBoosterAssets(LevelNumber levelNumber)
    {
        if (player.GetScoreList().Count >= 3 || (int)levelNumber >= 3)
        {
            int numOfBooster;
            // The return value is ignored; the count comes from the out parameter alone.
            player.HasBoosterAsset(BoosterType.FOX, out numOfBooster);
            var handBoosterAsset = new HandBoosterAsset(numOfBooster, BoosterType.FOX);
            handBoosterAssets[handBoosterAsset.HandBoosterType] = handBoosterAsset;
        }
        if (player.GetScoreList().Count >= 6 || (int)levelNumber >= 6)
        {
            int numOfBooster;
            // The bird count comes from the STRIPE_HORIZONTAL stock when the player has it,
            // otherwise from BIRD; either way the asset is stored as BIRD.
            if (!player.HasBoosterAsset(BoosterType.STRIPE_HORIZONTAL, out numOfBooster))
            {
                player.HasBoosterAsset(BoosterType.BIRD, out numOfBooster);
            }
            var handBoosterAsset = new HandBoosterAsset(numOfBooster, BoosterType.BIRD);
            handBoosterAssets[handBoosterAsset.HandBoosterType] = handBoosterAsset;
        }
        if (player.GetScoreList().Count >= 15 || (int)levelNumber >= 15)
        {
            int numOfBooster;
            // Same fallback as the bird: STRIPE_VERTICAL stock first, then OCTOPUS, always stored
            // as OCTOPUS.
            if (!player.HasBoosterAsset(BoosterType.STRIPE_VERTICAL, out numOfBooster))
            {
                player.HasBoosterAsset(BoosterType.OCTOPUS, out numOfBooster);
            }
            var handBoosterAsset = new HandBoosterAsset(numOfBooster, BoosterType.OCTOPUS);
            handBoosterAssets[handBoosterAsset.HandBoosterType] = handBoosterAsset;
        }
        if (player.GetScoreList().Count >= 17 || (int)levelNumber >= 17)
        {
            int numOfBooster;
            player.HasBoosterAsset(BoosterType.SUPER_COLOR, out numOfBooster);
            var handBoosterAsset = new HandBoosterAsset(numOfBooster, BoosterType.SUPER_COLOR);
            handBoosterAssets[handBoosterAsset.HandBoosterType] = handBoosterAsset;
        }
    }

    /// <summary>
    /// Clears the objective and appends every configured goal. Only for the pirate objective type,
    /// and only when the instance really is a LevelObjectivePirate, it then applies the pirate turn
    /// frequency and cage count.
    /// </summary>
    void initLevelObjective(LevelConfigData data)
    {
        levelObjective.clear();
        
        appendLevelGoals(data.goals, levelObjective);

        if (levelObjective.ObjectiveType == ObjectiveType.PIRATE)
        {
            var levelObjectivePirate = levelObjective as LevelObjectivePirate;
            if (levelObjectivePirate != null)
            {
                levelObjectivePirate.configeTurn(data.pirate.turnFrequency, data.pirate.turnCageCount);
            }
        }
    }

    /// <summary>
    /// Each goal descriptor and amount goes to setGoal in array order; a null objective adds
    /// nothing.
    /// </summary>
    void appendLevelGoals(GoalStruct[] levelGoals, LevelObjectiveInterface levelObjective)
    {
        if (levelObjective != null)
        {
            foreach (var goalStruct in levelGoals)
            {
                levelObjective.setGoal(goalStruct.descriptor, goalStruct.amount);
            }
        }
    }

    void configureSurpriseMechanic(LevelConfigData.SurpriseBoxMechanic data)
    {
        mechanicSurpriseBox.BoosterProbability = data.boosterProbability;
    }

    /// <summary>
    /// Enables the grid's spawnable mechanic for the configured element type and applies its
    /// probability and concurrent limit; when none is found, nothing is configured. Excluded
    /// columns at or beyond ColumnCount are ignored, so with 9 columns a list {2, 9} disables only
    /// column 2. A null exceptColumns list counts as empty.
    /// </summary>
    void configureSpawnableMechanic(LevelConfigData.SpawnableMechanic data)
    {
        var spawnable = grid.findSpawnableMechanic(data.elementType);
        if (spawnable != null)
        {
            grid.setMechanicEnabled(spawnable, true);
            spawnable.setProbability(data.probability);
            spawnable.setConcurrentLimit(data.concurrentLimit);
            foreach (var columnIndex in data.exceptColumns ?? Enumerable.Empty<int>())
            {
                if (columnIndex < grid.ColumnCount)
                {
                    spawnable.setColumnSpawnable(columnIndex, false);
                }
            }
        }
    }

    // CSV direct parsing
    enum DataRowField
    {
        /// <summary>
        /// Field indexes within a layout row: 0 holds the level number, 1 the width and 2 the
        /// height, as read by assertLevelNumber and fetchGridSize.
        /// </summary>
        LEVEL_NUMBER,
        GRID_WIDTH,
        GRID_HEIGHT,
        FIRST_CELL_DESCRIPTOR = 0,
    }

    /// <summary>
    /// True only when field 0 is present and LevelNumber.parse of its value equals the expected
    /// number; a missing field gives false.
    /// </summary>
    bool assertLevelNumber(LevelNumber expectedLevelNumber, DataRow levelGridLayoutDataRow)
    {
        bool assertion = false;
        var levelNumberCell = levelGridLayoutDataRow[(int)DataRowField.LEVEL_NUMBER];
        if (levelNumberCell != null)
        {
            var dataLevelNumber = LevelNumber.parse(levelNumberCell.Value);
            assertion = expectedLevelNumber == dataLevelNumber;
        }
        return assertion;
    }

    /// <summary>
    /// Both outputs stay 0 unless fields 1 and 2 are both present; byte.Parse throws on non-numeric
    /// text or on values above 255.
    /// </summary>
    void fetchGridSize(DataRow gridLayoutDataRow, out byte gridWidth, out byte gridHeight)
    {
        gridWidth = 0;
        gridHeight = 0;
        var gridWidthCell = gridLayoutDataRow[(int)DataRowField.GRID_WIDTH];
        var gridHeightCell = gridLayoutDataRow[(int)DataRowField.GRID_HEIGHT];
        if (gridWidthCell != null && gridHeightCell != null)
        {
            gridWidth = byte.Parse(gridWidthCell.Value);
            gridHeight = byte.Parse(gridHeightCell.Value);
        }
    }

    /// <summary>
    /// Pools that initGrid pre-fills with one entry per grid cell: the simple-element pool before
    /// the cells are cast and the spawn pool after validation.
    /// </summary>
    [Inject(ElementType.SIMPLE)]
    public strange.extensions.pool.api.IPool elementSimplePool { get; set; }
    [Inject(ElementType.NONE)]
    public strange.extensions.pool.api.IPool elementSpawnPool { get; set; }

    /// <summary>
    /// Builds the grid from one CSV row. The row needs at least RowCount × ColumnCount fields (81
    /// for a 9×9 board), and grid.init must succeed; otherwise nothing is built and false is
    /// returned.
    /// </summary>
    bool initGrid(DataRow gridLayout)
    {
        bool result = false;
        if (gridLayout != null)
        {
            var maxCellCount = levelConfig.Data.RowCount * levelConfig.Data.ColumnCount;
            var gridLayoutLength = gridLayout.Count;

            if (gridLayoutLength >= maxCellCount)
            {
                if (grid.init(levelConfig.Data.RowCount, levelConfig.Data.ColumnCount))
                {
                    // initial pooling
                    var pool = grid.ColumnCount * grid.RowCount;
                    elementSimplePool.Add(pool);
                    // Column-major walk, row index 0 first in each column; cells the grid returns
                    // as null are skipped and get no descriptor.
                    for (int columnIndex = 0; columnIndex < grid.ColumnCount; columnIndex++)
                    {
                        for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
                        {
                            var cell = grid[rowIndex, columnIndex];
                            if (cell != null)
                            {
                                var cellDescriptor = getCellDescriptors(cell.RC, gridLayout);
                                castCell(cell, cellDescriptor);
                            }
                        }
                    }
                    
                    // Tracks are pushed only after the track cast actions have pulled every cell,
                    // so each track is complete when it is pushed.
                    mechanicCellTrack.pushTracks();
                    // Runs after all cells are cast, because whether an element forms a match
                    // depends on its neighbours.
                    validateGrid();
                    elementSpawnPool.Add(pool);
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Re-creates each recorded element until it is part of no match. Entries with a null function
    /// or an Undefined holder are skipped, and the map is cleared at the end so the next build
    /// starts empty.
    /// </summary>
    void validateGrid()
    {
        foreach (var kvp in elementCreateFuncByCellHolderMap)
        {
            var cellHolder = kvp.Key;
            var elementCreateFunc = kvp.Value;
            if (elementCreateFunc != null && cellHolder != CellHolder.Undefined)
            {
                var element = grid.getElement(cellHolder);

                // The element already at the holder is tested first. A matching one is cleared out
                // and set to null so the next pass builds a fresh one with the stored function,
                // and the loop ends only when a candidate has no match.
                while (true)
                {
                    if (element == null)
                    {
                        element = elementCreateFunc();
                    }

                    if (grid.HasMatches(element))
                    {
                        element.clearOut();
                        element = null;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        elementCreateFuncByCellHolderMap.Clear();
    }

    /// <summary>
    /// Runs the create function at once, so the element is placed immediately. It is recorded for
    /// validateGrid only when it is IElementMatchable and noMatchAssert is true; callers pass true
    /// only for a NONE colour, so a written colour is kept even if it matches. A second element on
    /// the same holder overwrites the earlier entry.
    /// </summary>
    void createElement(ElementCreateFunc elementCreateFunc, bool noMatchAssert = true)
    {
        if (elementCreateFunc != null)
        {
            var element = elementCreateFunc();
            if (element is IElementMatchable && noMatchAssert)
            {
                elementCreateFuncByCellHolderMap[element.Holder] = elementCreateFunc;
            }
        }
    }

    /// <summary>
    /// Maps the cell's row and column to a field index with LevelConfig.getLayoutCellIndex. An
    /// index outside the row gives an empty string, which no pattern matches, so nothing is cast on
    /// that cell.
    /// </summary>
    string getCellDescriptors(CellRC rc, DataRow gridLayout)
    {
        string cellDescriptors = string.Empty;
        if (gridLayout != null)
        {
            var cellIndex = LevelConfig.getLayoutCellIndex(rc, grid.RowCount, grid.ColumnCount);
            if (cellIndex >= 0 && cellIndex < gridLayout.Count)
            {
                var descriptorDataRowItem = gridLayout[cellIndex];
                cellDescriptors = descriptorDataRowItem.Value;
            }

        }

        return cellDescriptors;
    }

    /// <summary>
    /// Every pattern is tried against the whole field, and each successful one runs its action with
    /// only the matched text. Only a pattern's first match is used, so a field naming the same
    /// thing twice casts it once. Actions run in the order the map enumerates.
    /// </summary>
    void castCell(Grid.Cell cell, string cellDescriptors)
    {
        if (cell != null)
        {
            foreach (var assoc in cellCastByDescriptorPatternMap)
            {
                var pattern = assoc.Key;
                if (pattern != null)
                {
                    var match = pattern.Match(cellDescriptors);
                    if (match.Success)
                    {
                        var castAction = assoc.Value;
                        castAction(cell, match.Value);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Places an element on its default layer and pairs it with whatever already occupies that
    /// layer, so a field can list a cage and its contents in either order. With neither element
    /// cageable, the new one is set over the occupant; a null cell or element does nothing.
    /// </summary>
    void setCellElement(IElement element, Grid.Cell cell)
    {
        if (cell != null && element != null)
        {
            var layer = element.LayerDefault;
            var elementOccupied = grid.getElement(cell.RC, layer);
            if (elementOccupied != null)
            {
                // An occupying cage takes the new element as its protegee, and the grid itself is
                // left unchanged.
                var cageElement = elementOccupied as IElementCageable;
                if (cageElement != null)
                {
                    cageElement.setProtegee(element);
                    element = elementOccupied;
                }
                else if (element is IElementCageable)
                {
                    // The occupant leaves the grid before it becomes the protegee, so only the new
                    // cage holds the cell.
                    grid.clearCellHolder(elementOccupied.Holder);
                    (element as IElementCageable).setProtegee(elementOccupied);
                }
            }

            // When the new element went into a cage, element now refers to that cage, which is
            // already on the grid.
            if (element != elementOccupied)
            {
                grid.setElement(element, cell.RC, layer);
            }
        }
    }

    void setJelly(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createJelly();
        setCellElement(element, cell);
    }

    void setBoosterStripeVertical(Grid.Cell cell, string descriptor) 
    {
        var element = elementCreator.createBooster(BoosterType.STRIPE_VERTICAL);
        setCellElement(element, cell);
    }

    void setBoosterStripeHorizontal(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createBooster(BoosterType.STRIPE_HORIZONTAL);
        setCellElement(element, cell);
    }

    void setBoosterDiagonals(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createBooster(BoosterType.DIAGONALS);
        setCellElement(element, cell);
    }

    void setBoosterSquare(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createBooster(BoosterType.SQUARE);
        setCellElement(element, cell);
    }

    void setBoosterSuperColor(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createBooster(BoosterType.SUPER_COLOR);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Returns the first run of digits, or defaultValue when there is none: "b3" gives 3 and "b"
    /// gives 0. int.Parse throws when the digits exceed the int range.
    /// </summary>
    int parseNumber(string input, int defaultValue = 0)
    {
        int result = defaultValue;
        var match = numberRegex.Match(input);
        if (match.Success)
        {
            result = int.Parse(match.Value);
        }
        return result;
    }

    /// <summary>
    /// All digit runs in order: "T2&lt;C5" gives [2, 5], and a field without digits gives an empty
    /// array.
    /// </summary>
    int[] parseNumberList(string input)
    {
        var list = new List<int>();
        MatchCollection matches = numberRegex.Matches(input);

        foreach (Match match in matches)
        {
            list.Add(int.Parse(match.Value));
        }

        return list.ToArray();
        
    }

    /// <summary>
    /// Uses the first digit run as an ElementColor value; a value the enum does not define gives
    /// NONE, and with no digits 0 is tried.
    /// </summary>
    ElementColor parseColor(string input)
    {
        var colorValue = parseNumber(input, 0);
        ElementColor result = Enum.IsDefined(typeof(ElementColor), colorValue) ? (ElementColor)colorValue : ElementColor.NONE;
        return result;
    }

    /// <summary>
    /// Used by the create-function lambdas: it creates, places and returns the element so that
    /// createElement and validateGrid can inspect it.
    /// </summary>
    IElement createSimpleElement(ElementColor color, Grid.Cell cell)
    {
        var element = elementCreator.createSimpleElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// ".4" casts colour 4 as written; a bare "." parses to 0, and only a NONE result is recorded
    /// for re-creation by validateGrid.
    /// </summary>
    void setSimpleElement(Grid.Cell cell, string descriptor)
    {
        var color = parseColor(descriptor);
        createElement(() => createSimpleElement(color, cell), color == ElementColor.NONE);
    }

    /// <summary>
    /// Runs for any field that contains an underscore; the cell is passed to grid.dropCell by its
    /// row and column.
    /// </summary>
    void dropCell(Grid.Cell cell, string descriptor)
    {
        if (cell != null)
        {
            grid.dropCell(cell.RC);
        }
    }

    void setCocos(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createCocos();
        setCellElement(element, cell);
    }

    void setBush(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);
        var element = elementCreator.createBush(health);
        setCellElement(element, cell);
    }

    void SetStone(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);
        var element = elementCreator.createStone(health);
        setCellElement(element, cell);
    }

    /// <summary>
    /// The digit after "g" is the starting state; a bare "g" gives 0.
    /// </summary>
    void setChargingFlower(Grid.Cell cell, string descriptor)
    {
        var state = parseNumber(descriptor, 0);
        var element = mechanicChargingFlower.createElement(state);
        setCellElement(element, cell);
    }

    void setStoneHead(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createStoneHead();
        setCellElement(element, cell);
    }

    void setDjembeDrum(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createDjembeDrum();
        setCellElement(element, cell);
    }

    void setSinkerTurtle(Grid.Cell cell, string descriptor)
    {
        var element = mechanicSinkerTurtle.Spawn();
        setCellElement(element, cell);
    }

    void setSinkerSnail(Grid.Cell cell, string descriptor)
    {
        var element = mechanicSinkerSnail.Spawn();
        setCellElement(element, cell);
    }

    void setCage(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createCage();
        setCellElement(element, cell);
    }

    void setSteelCage(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createSteelCage();
        setCellElement(element, cell);
    }

    void setBee(Grid.Cell cell, string descriptor)
    {
        var element = mechanicBeeHoney.spawnBee();
        setCellElement(element, cell);
    }

    void setBeeHoney(Grid.Cell cell, string descriptor)
    {
        var element = mechanicBeeHoney.spawnBeeHoney();
        setCellElement(element, cell);
    }

    /// <summary>
    /// The first digit run is the track and the second, if any, the next track: "T1C3" pulls the
    /// cell onto track 1 with next 3, clockwise, and "T" alone gives track 0 with no next. Cells
    /// are only collected here; initGrid pushes the tracks later.
    /// </summary>
    void setTrackClockwised(Grid.Cell cell, string descriptor)
    {
        if (cell != null)
        {
            var data = parseNumberList(descriptor);
            var track = data.Length > 0 ? data.ElementAt(0) : 0;
            int? next = null;
            if (data.Length > 1)
            {
                next = data.ElementAt(1);
            }

            mechanicCellTrack.pullCell(cell, track, next, true);
        }
    }

    /// <summary>
    /// Same parsing for anticlockwise fields such as "T2&lt;C4", giving track 2 and next 4; only
    /// the direction flag differs.
    /// </summary>
    void setTrackAnticlockwised(Grid.Cell cell, string descriptor)
    {
        if (cell != null)
        {
            var data = parseNumberList(descriptor);
            var track = data.Length > 0 ? data.ElementAt(0) : 0;
            int? next = null;
            if (data.Length > 1)
            {
                next = data.ElementAt(1);
            }

            mechanicCellTrack.pullCell(cell, track, next, false);
        }
    }

    void setFlowerColor(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.createFlowerColor();
        setCellElement(element, cell);
    }

    /// <summary>
    /// The digit is passed to the clam mechanic as the pearl colour; a bare "m" gives 0.
    /// </summary>
    void setClam(Grid.Cell cell, string descriptor)
    {
        var pearlColor = parseNumber(descriptor, 0);
        var element = mechanicClamPearl.createElement(pearlColor);
        setCellElement(element, cell);
    }

    void setClamPearl(Grid.Cell cell, string descriptor)
    {
        var element = mechanicClamPearl.CreateSpread(null);
        setCellElement(element, cell);
    }

    IElement createColorChanging(ElementColor color, Grid.Cell cell)
    {
        var element = mechanicColorChanging.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// The colour-changing, charging crystal, kakapo feather, cactus flower and butterfly casts
    /// follow setSimpleElement: a written colour is kept, while NONE records the create function so
    /// validateGrid can replace a matching element.
    /// </summary>
    void setChangingColor(Grid.Cell cell, string descriptor)
    {
        var color = parseColor(descriptor);
        createElement(() => createColorChanging(color, cell), color == ElementColor.NONE);
    }

    IElement createChargingCrystal(ElementColor color, Grid.Cell cell)
    {
        var element = mechanicChargingBomb.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    void setChargingCrystal(Grid.Cell cell, string descriptor)
    {
        var color = parseColor(descriptor);
        createElement(() => createChargingCrystal(color, cell), color == ElementColor.NONE);
    }

    void setSurpriseBox(Grid.Cell cell, string descriptor)
    {
        var element = mechanicSurpriseBox.createElement();
        setCellElement(element, cell);
    }

    /// <summary>
    /// Expects an element already on the cell's TOP layer, put there by an earlier pattern for the
    /// same field; this only tags that element.
    /// </summary>
    void setTutorialHighlight(Grid.Cell cell, string descriptor)
    {
        grid.getElement(cell.RC, ElementLayer.TOP).tutorialType = TutorialType.HIGHLIGHT;
    }

    void setTutorialSwipe(Grid.Cell cell, string descriptor)
    {
        grid.getElement(cell.RC, ElementLayer.TOP).tutorialType = TutorialType.SWIPE;
    }

    void setIce(Grid.Cell cell, string descriptor)
    {
        var element = mechanicIce.createIce();
        setCellElement(element, cell);
    }

    void setIceGenerator(Grid.Cell cell, string descriptor)
    {
        var element = mechanicIce.createIceGenerator();
        setCellElement(element, cell);
    }

    /// <summary>
    /// The digit gives the egg count, so "q3" creates a nest with 3 and a bare "q" one with 0.
    /// </summary>
    void setNest(Grid.Cell cell, string descriptor)
    {
        var eggCount = parseNumber(descriptor, 0);
        var element = mechanicEggNest.CreateNest(eggCount);
        setCellElement(element, cell);
    }

    void setNestEgg(Grid.Cell cell, string descriptor)
    {
        var element = mechanicEggNest.Spawn();
        setCellElement(element, cell);
    }

    void SetChest(Grid.Cell cell, string descriptor)
    {
        var charge = parseNumber(descriptor, 0); // if pattern is “CH”, charge should be 0
        var element = elementCreator.CreateChest(charge);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Kakapo colors the enum does not define fall back to DEFAULT_COLOR. The pattern excludes a following
    /// 'F', so "KF" casts only a feather and not a kakapo as well.
    /// </summary>
    void SetKakapo(Grid.Cell cell, string descriptor)
    {
        // For "K2" the value 2 is tried as an ElementKakapo.Color.
        var parsedColor = parseNumber(descriptor, 0);
        ElementKakapo.Color color = Enum.IsDefined(typeof(ElementKakapo.Color), parsedColor) ? (ElementKakapo.Color)parsedColor : ElementKakapo.DEFAULT_COLOR;
        var element = mechanicKakapoFeather.CreateKakapo(color);
        setCellElement(element, cell);
    }

    void SetKakapoFeather(Grid.Cell cell, string descriptor)
    {
        var color = parseColor(descriptor);
        createElement(() => CreateKakapoFeather(color, cell), color == ElementColor.NONE);
    }

    IElement CreateKakapoFeather(ElementColor color, Grid.Cell cell)
    {
        var element = mechanicKakapoFeather.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    void SetTorch(Grid.Cell cell, string descriptor)
    {
        // Worked values: "FL" and "FL0" give state 1, while "FL1" or "FL3" give 0.
        var state = parseNumber(descriptor, 0) == 0 ? 1 : 0; // because torch state's 0, 1 -> 1, 0
        var element = mechanicTourch.createElement(state);
        setCellElement(element, cell);
    }

    void SetCalendar(Grid.Cell cell, string descriptor)
    {
        var element = mechanicCalendar.createElement();
        setCellElement(element, cell);
    }

    /// <summary>
    /// Shared by cactus and cactus flower: "CS2" gives Kind 2 if the enum defines it, otherwise
    /// NONE.
    /// </summary>
    ElementCactusFlower.Kind ParseCactusFlowerColor(string input)
    {
        var colorValue = parseNumber(input, 0);
        return Enum.IsDefined(typeof(ElementCactusFlower.Kind), colorValue) ? (ElementCactusFlower.Kind)colorValue : ElementCactusFlower.Kind.NONE;
    }

    /// <summary>
    /// The injected spread mechanic is cast to MechanicCactus to reach CreateCactus, which receives
    /// the parsed kind and the constant 1.
    /// </summary>
    void SetCactus(Grid.Cell cell, string descriptor)
    {
        var kind = ParseCactusFlowerColor(descriptor);
        var element = (mechanicCactus as MechanicCactus).CreateCactus(kind, 1);
        setCellElement(element, cell);
    }

    void SetCactusFlower(Grid.Cell cell, string descriptor)
    {
        var flowerColor = ParseCactusFlowerColor(descriptor);
        createElement(() => CreateCactusFlower(flowerColor, cell), flowerColor == ElementCactusFlower.Kind.NONE);
    }

    IElement CreateCactusFlower(ElementCactusFlower.Kind flowerColor, Grid.Cell cell)
    {
        var element = mechanicCactusFlower.createElement(flowerColor);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// Health comes from the digits ("GSR3" gives 3); the geyser mechanic is cast to MechanicGeyser
    /// in the same way as the cactus.
    /// </summary>
    void SetGeyser(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);
        var element = (mechanicGeyser as MechanicGeyser).CreateGeyser(health, 2);
        setCellElement(element, cell);
    }

    /// <summary>
    /// A spider cast on a cell that already holds a plank, directly or inside a cage, is handed to
    /// that plank rather than placed; otherwise it goes through setCellElement.
    /// </summary>
    void SetSpider(Grid.Cell cell, string descriptor)
    {
        var element = mechanicSpider.createElement() as ElementSpider;
        if (cell != null && element != null)
        {
            var elementOccupied = grid.getElement(cell.RC, element.LayerDefault);
            if (elementOccupied is IElementCageable)
            {
                elementOccupied = ((IElementCageable)elementOccupied).getProtegee();
            }

            if (elementOccupied is ElementSpiderPlank)
            {
                ((ElementSpiderPlank)elementOccupied).SetSpider(element);
            }
            else
            {
                setCellElement(element, cell);
            }
        }
    }

    /// <summary>
    /// Mirror of SetSpider, so spider and plank work in either order. A spider already on the
    /// plank's layer, directly or as a cage's protegee, is moved into the plank, and a directly
    /// placed spider first has its holder cleared. The plank is then placed through setCellElement,
    /// which puts it inside any cage.
    /// </summary>
    void SetSpiderPlank(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);
        var element = mechanicSpider.CreateSpiderPlank(health) as ElementSpiderPlank;
        if (cell != null && element != null)
        {
            ElementSpider spiderElement = null;
            var elementOccupied = grid.getElement(cell.RC, element.LayerDefault);
            if (elementOccupied is IElementCageable)
            {
                spiderElement = (elementOccupied as IElementCageable).getProtegee() as ElementSpider;
            }
            else
            {
                spiderElement = elementOccupied as ElementSpider;
            }

            if (spiderElement != null)
            {
                if (elementOccupied == spiderElement)
                {
                    grid.clearCellHolder(elementOccupied.Holder);
                }

                element.SetSpider(spiderElement);
            }

            setCellElement(element, cell);
        }
    }

    void SetSpreadingGrass(Grid.Cell cell, string descriptor)
    {
        var element = mechanicSpreadingGrass.createElement();
        setCellElement(element, cell);
    }

    void SetJellyChain(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);    // if pattern is "JP" health could be 0
        var element = elementCreator.CreateJellyChain(health);
        setCellElement(element, cell);
    }

    void SetFruitPlate(Grid.Cell cell, string descriptor)
    {
        var element = elementCreator.CreateFruitPlate();
        setCellElement(element, cell);
    }

    void SetStoneRock(Grid.Cell cell, string descriptor)
    {
        var health = parseNumber(descriptor, 0);
        var element = elementCreator.CreateStoneRock(health);
        setCellElement(element, cell);
    }

    /// <summary>
    /// Turns the captured character into a number by subtracting 'A', so 'A' gives 0 and 'D' gives
    /// 3. The result is kept only if ElementPaperLanternLamp.Color defines it; otherwise, or when
    /// the pattern does not match, null is returned.
    /// </summary>
    ElementPaperLanternLamp.Color? ParsePaperLanternLampColor(string input)
    {
        ElementPaperLanternLamp.Color? result = null;
        var match = PaperLanternLampColorPattern.Match(input);
        if (match.Success)
        {
            var colorChar = char.Parse(match.Groups["color"].Value);
            var colorValue = colorChar - 'A';
            if (Enum.IsDefined(typeof(ElementPaperLanternLamp.Color), colorValue))
            {
                result = (ElementPaperLanternLamp.Color)colorValue;
            }
        }
        return result;
    }

    /// <summary>
    /// For "PAPLLB2" the colour comes from 'B' and the health from the first digit run, 2; "PAPLLC"
    /// gives health 0.
    /// </summary>
    void SetPaperLanternLamp(Grid.Cell cell, string descriptor)
    {
        var color = ParsePaperLanternLampColor(descriptor);
        var health = parseNumber(descriptor, 0);
        var element = mechanicPaperLanternLamp.createElement(color, health);
        setCellElement(element, cell);
    }

    IElement CreateButterfly(ElementColor color, Grid.Cell cell)
    {
        var element = mechanicButterfly.createElement(color);
        setCellElement(element, cell);
        return element;
    }

    /// <summary>
    /// "LEPERA3" tries colour 3; a bare "LEPERA" parses to 0, and a NONE result is left to
    /// validateGrid.
    /// </summary>
    void SetButterfly(Grid.Cell cell, string descriptor)
    {
        var color = parseColor(descriptor);
        createElement(() => CreateButterfly(color, cell), color == ElementColor.NONE);
    }
    #region Helper classes or types

    /// <summary>
    /// The action a pattern runs, given the cell and the matched text.
    /// </summary>
    delegate void CellCastAction(Grid.Cell cell, string descriptor);
    class CellCastByDescriptorPatternMap : Dictionary<Regex, CellCastAction> { }
    /// <summary>
    /// Deferred element creation, stored so validateGrid can build a replacement for a matching
    /// element.
    /// </summary>
    delegate IElement ElementCreateFunc();
    class ElementTypeByDescriptorMap : Dictionary<string, ElementType> { }
    class GoalElementTypeByDescriptorMap : Dictionary<string, ElementType> { }

    #endregion Helper classes or types
}
