/*
 * Loads one level's JSON from Unity resources and turns it into a LevelConfigData. The constructor
 * builds three pattern tables first: objective names, spawnable drop-down element names, and goal
 * names paired with the element descriptors they stand for. Load picks the asset path,
 * deserializes the text into LevelRawData and calls read, which fills a fresh data object field by
 * field using those tables. The layout text of the last successful load is kept separately in
 * levelLayout, and layout cells are addressed through the static getLayoutCellIndex overloads.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public sealed class LevelConfig
{
    /// <summary>
    /// Replaced with a new instance at the start of every Load, so Data always reflects the most
    /// recent attempt, even a failed one.
    /// </summary>
    private LevelConfigData data;

    /// <summary>
    /// Built by CreateKeyRegexPairMap, so an objective string must contain the name as a whole
    /// word, in any case: "Pirate" matches the PIRATE key but "pirates" does not.
    /// </summary>
    private readonly IDictionary<ObjectiveType, Regex> ObjectiveTypeMap; 
    /// <summary>
    /// Same whole-word rule; because underscore is a word character, "ELEMENT_TURTLE" does not
    /// match inside "ELEMENT_TURTLE_2".
    /// </summary>
    private readonly IDictionary<ElementType, Regex> SpawnableElementTypeMap;

    public string levelLayout = string.Empty;

    /// <summary>
    /// Keys here are unanchored, case-insensitive patterns, so a key matches any goal string that
    /// contains it. Regex compares by reference, so adding the same pattern text twice creates two
    /// entries instead of throwing.
    /// </summary>
    public readonly Dictionary<Regex, ElementDescriptor> GoalTypeToElemetTypeMap = new Dictionary<Regex, ElementDescriptor>();

    public LevelConfig()
    {
        var objectiveTypeToStringMap = new Dictionary<ObjectiveType, string>
            {
                { ObjectiveType.BASKET, "basket" },
                { ObjectiveType.PIRATE, "pirate" }
            };

        ObjectiveTypeMap = CreateKeyRegexPairMap(objectiveTypeToStringMap);

        var spawnableElementTypeToStringMap = new Dictionary<ElementType, string>
            {
                { ElementType.BEE, "ELEMENT_BEE" },
                { ElementType.SINKER_TURTLE, "ELEMENT_TURTLE" },
                { ElementType.CHARGING_CRYSTAL, "ELEMENT_CHARGING_CRYSTAL" },
                { ElementType.COLOR_CHANGING, "ELEMENT_CHANGING_COLOR" },
                { ElementType.SURPRISE_BOX, "ELEMENT_SURPRISE_BOX" },
                { ElementType.EGG, "ELEMENT_NEST_EGG" },
                { ElementType.KAKAPO_FEATHER, "ELEMENT_KAKAPO_FEATHER" },
                { ElementType.CACTUS_FLOWER, "ELEMENT_CACTUS_FLOWER" },
                { ElementType.PAPER_LANTERN_LAMP, "ELEMENT_PAPER_LANTERN_LAMP" },
                { ElementType.BUTTERFLY, "ELEMENT_BUTTERFLY" }
            };

        SpawnableElementTypeMap = CreateKeyRegexPairMap(spawnableElementTypeToStringMap);

        // Each call adds one goal pattern; the six numbered entries are all SIMPLE elements told
        // apart only by colour.
        MapGoalToElement("ELEMENT_01", ElementType.SIMPLE, ElementColor.RED);
        MapGoalToElement("ELEMENT_02", ElementType.SIMPLE, ElementColor.BLUE);
        MapGoalToElement("ELEMENT_03", ElementType.SIMPLE, ElementColor.ORANGE);
        MapGoalToElement("ELEMENT_04", ElementType.SIMPLE, ElementColor.PURPLE);
        MapGoalToElement("ELEMENT_05", ElementType.SIMPLE, ElementColor.GREEN);
        MapGoalToElement("ELEMENT_06", ElementType.SIMPLE, ElementColor.YELLOW);

        MapGoalToElement("ELEMENT_COCOS", ElementType.BLOCKER_COCOS);
        MapGoalToElement("ELEMENT_JELLY", ElementType.JELLY);
        MapGoalToElement("ELEMENT_TURTLE", ElementType.SINKER_TURTLE);
        MapGoalToElement("ELEMENT_CHARGING_FLOWER", ElementType.BLOCKER_CHARGING_FLOWER);
        MapGoalToElement("ELEMENT_HONEY", ElementType.BEE_HONEY);
        MapGoalToElement("ELEMENT_COLOR_FLOWER", ElementType.COLOR_FLOWER);
        MapGoalToElement("ELEMENT_PEARL", ElementType.CLAM_PEARL);
        MapGoalToElement("ELEMENT_DJEMBE_DRUM", ElementType.BLOCKER_DJEMBE_DRUM);
        MapGoalToElement("ELEMENT_CHANGING_COLOR", ElementType.COLOR_CHANGING);
        // The only entry given a non-zero charge argument; every other call leaves it at 0.
        MapGoalToElement("ELEMENT_NEST", ElementType.EGG_NEST, ElementColor.NONE, 3);
        MapGoalToElement("ELEMENT_CHEST_GEM", ElementType.CHEST);
        MapGoalToElement("ELEMENT_KAKAPO", ElementType.KAKAPO);
        MapGoalToElement("ELEMENT_TORCH", ElementType.TORCH);
        MapGoalToElement("ELEMENT_CALENDAR", ElementType.CALENDAR);
        MapGoalToElement("ELEMENT_CACTUS_FLOWER", ElementType.CACTUS_FLOWER);
        MapGoalToElement("ELEMENT_SPIDER", ElementType.SPIDER);
        MapGoalToElement("ELEMENT_SPREADING_JELLY", ElementType.SPREADING_JELLY);
        MapGoalToElement("ELEMENT_FRUIT_PLATE", ElementType.FRUIT_PLATE);
        MapGoalToElement("ELEMENT_STONE_ROCK", ElementType.STONE_ROCK);
        MapGoalToElement("ELEMENT_PAPER_LANTERN_LAMP", ElementType.PAPER_LANTERN_LAMP);
        MapGoalToElement("ELEMENT_BUTTERFLY", ElementType.BUTTERFLY);
    }

    public LevelConfigData Data { get { return data; } }

    /// <summary>
    /// Wraps each value in \b anchors with IgnoreCase, so lookups through Matches need a whole-word
    /// hit. Values go into the pattern unescaped; the current values hold only letters and
    /// underscores, so they match literally.
    /// </summary>
    private IDictionary<T, Regex> CreateKeyRegexPairMap<T>(IDictionary<T, string> dictionary)
    {
        var map = new Dictionary<T, Regex>();

        foreach (var kv in dictionary)
        {
            var regex = new Regex(@"\b" + kv.Value + @"\b", RegexOptions.IgnoreCase);
            map.Add(kv.Key, regex);
        }

        return map;
    }

    /// <summary>
    /// Unlike CreateKeyRegexPairMap, no word anchors are added, so the key may match anywhere in a
    /// goal string. The colour is stored in the descriptor as its int value.
    /// </summary>
    private void MapGoalToElement(string GoalType, ElementType elementType, ElementColor elementColor = ElementColor.NONE, int charge = 0)
    {
        var regex = new Regex(GoalType, RegexOptions.IgnoreCase);
        GoalTypeToElemetTypeMap.Add(regex, new ElementDescriptor(elementType, (int)elementColor, charge));
    }

    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder, without extension, and returns
    /// null when nothing is found; Load relies on that null to fall back.
    /// </summary>
    private UnityEngine.TextAsset Open(string assetPath)
    {
        return UnityEngine.Resources.Load<UnityEngine.TextAsset>(assetPath);
    }

    public bool Load(LevelNumber expectedLevelNumber, string levelNumberPostfix = "")
    {
        bool result = false;
        // Data gets a fresh object before any lookup, so a failed Load leaves Data empty rather
        // than holding the previous level.
        data = new LevelConfigData();

        var levelPath = expectedLevelNumber.ToString();
        UnityEngine.TextAsset asset = null;
        var path = string.Empty;
        // A null or empty postfix skips straight to the plain level file.
        if (!string.IsNullOrEmpty(levelNumberPostfix))
        {
            var levelPathPostfix = levelPath + levelNumberPostfix;
            path = System.IO.Path.Combine("Data/Levels", levelPathPostfix);
            asset = Open(path);
        }
        // Also reached when a postfixed asset was requested but is missing.
        if (asset == null)
        {
            path = System.IO.Path.Combine("Data/Levels", levelPath);
            asset = Open(path);
        }
        // Runs after the normal lookup and overwrites its result, using the level name without the
        // postfix; if the debug file is missing, asset becomes null and Load returns false.
        if(DebugLevelButton.levelNumber > 0)
        {
            path = System.IO.Path.Combine("Data/DebugLevels", levelPath);
            asset = Open(path);
        }
        if (asset != null)
        {
            // JsonUtility maps JSON fields onto LevelRawData by field name; fields absent from the
            // text keep their defaults.
            LevelRawData levelDataRaw = UnityEngine.JsonUtility.FromJson<LevelRawData>(asset.text);
            read(levelDataRaw);
            // Only assigned when an asset was found, so after a failed Load levelLayout still
            // holds the earlier text.
            levelLayout = levelDataRaw.layout;

            result = true;
        }

        return result;
    }

    public static int getLayoutCellIndex(CellRC cellRC, int rowCount, int columnCount)
    {
        return getLayoutCellIndex(cellRC.row, cellRC.column, rowCount, columnCount);
    }
    
    /// <summary>
    /// Converts grid coordinates, where row 0 is the bottom row, into an index of the row-major
    /// layout that starts at the top row. With 9 rows and 7 columns, row 0, column 2 gives
    /// (9-1-0)*7+2 = 58, and row 8, column 0 gives 0.
    /// </summary>
    public static int getLayoutCellIndex(int row, int column, int rowCount, int columnCount)
    {
        return (rowCount - 1 - row) * columnCount + column;
    }

    /// <summary>
    /// Order matters: objectiveType must be set before fetchObjectiveSettings, which reads it to
    /// decide whether pirate settings are copied.
    /// </summary>
    private void read(LevelRawData levelDataRaw) 
    {
        data.levelNumber = (LevelNumber)levelDataRaw.level;
        // The island number is stored as its decimal text.
        data.zone = levelDataRaw.island.ToString();
        data.difficulty = levelDataRaw.difficulty;
        data.moves = levelDataRaw.moves;
        // Without colorsEnum, elementColors keeps whatever value a new LevelConfigData gives it.
        if (!string.IsNullOrEmpty(levelDataRaw.colorsEnum))
        {
            data.elementColors = getColorsEnum(levelDataRaw.colorsEnum);
        }

        // A missing or unmatched objective string gives the enum's zero value, as Matches returns
        // default(T).
        data.objectiveType = this.Matches(levelDataRaw.objectiveType, ObjectiveTypeMap);
        
        fetchObjectiveSettings(levelDataRaw, ref data);
        
        
        data.goals = getGoalObjectives(levelDataRaw);
        data.spawnableMechanic = getSpawnableMechanicData(levelDataRaw);
        data.RowCount = levelDataRaw.gridRow;
        data.ColumnCount = levelDataRaw.gridColumn;

        data.starScores = getStarScores(levelDataRaw);
        data.surpriseBoxMechanic = getSurpriseBoxMechanicData(levelDataRaw);
    }

    /// <summary>
    /// Splits on commas and parses each part: "0,2,4" gives {0,2,4}. int.Parse allows spaces around
    /// a number, but an empty part as in "1,,2" or non-numeric text throws FormatException, which
    /// propagates out of Load.
    /// </summary>
    private int[] getColorsEnum(string strColorsEnum)
    {
        var colorsText = strColorsEnum.Split(',');
        var colorsEnum = new int[colorsText.Length];

        for (int i = 0; i < colorsText.Length; i++)
        {
            colorsEnum[i] = int.Parse(colorsText[i]);
        }

        return colorsEnum;
    }

    private LevelConfigData.SurpriseBoxMechanic getSurpriseBoxMechanicData(LevelRawData levelDataRaw)
    {
        return new LevelConfigData.SurpriseBoxMechanic
        {
            boosterProbability = castProbability(levelDataRaw.surpriseBoosterProbability)
        };
    }

    /// <summary>
    /// A new pirate setting is always created, so non-pirate levels get one with default values
    /// rather than null.
    /// </summary>
    private void fetchObjectiveSettings(LevelRawData levelDataRaw, ref LevelConfigData data)
    {
        data.pirate = new LevelConfigData.PirateObjectiveSetting();
        
        if ( data.objectiveType == ObjectiveType.PIRATE)
        {
            data.pirate.turnFrequency = levelDataRaw.pirateTurnFreq;
            data.pirate.turnCageCount = levelDataRaw.pirateTurnCages;
        }
    }

    /// <summary>
    /// Slots are read in order 1 to 4 and any slot whose type matches no pattern is dropped, so the
    /// array holds 0 to 4 goals and an index need not equal the slot number: only slots 1 and 3 set
    /// gives a two-element array.
    /// </summary>
    private GoalStruct[] getGoalObjectives(LevelRawData levelDataRaw)
    {
        var goalsList = new List<GoalStruct>();
        AddGoalToList(levelDataRaw.goalType1, levelDataRaw.goalAmount1, goalsList);
        AddGoalToList(levelDataRaw.goalType2, levelDataRaw.goalAmount2, goalsList);
        AddGoalToList(levelDataRaw.goalType3, levelDataRaw.goalAmount3, goalsList);
        AddGoalToList(levelDataRaw.goalType4, levelDataRaw.goalAmount4, goalsList);
        return goalsList.ToArray();
    }

    /// <summary>
    /// Only the first matching pattern, in the dictionary's enumeration order, is used for a slot,
    /// and the amount is copied unchecked, including zero or negative values.
    /// </summary>
    private void AddGoalToList(string goalType, int amaunt, List<GoalStruct> goalsList)
    {
        if (goalsList != null)
        {
            foreach (var kv in GoalTypeToElemetTypeMap)
            {
                // A null goalType, for instance when the JSON leaves a goal slot out, matches
                // nothing and the slot is skipped.
                if (kv.Key != null && goalType != null && kv.Key.Match(goalType).Success)
                {
                    var goalElementDescriptor = kv.Value;
                    GoalStruct goalStruct = new GoalStruct(amaunt, goalElementDescriptor);
                    goalsList.Add(goalStruct);
                    break;
                }
            }
        }
    }

    /// <summary>
    ///     Matches the input against the regular expressions of the map.
    /// </summary>
    /// <param name="input">string to match</param>
    /// <param name="map">dictionary for string => regex mapping</param>
    /// <typeparam name="T">Enumeration type</typeparam>
    /// <returns>Enumeration value or default</returns>
    private T Matches<T>(string input, IDictionary<T, Regex> map)
    {
        // For an enum, default(T) is the member whose value is 0.
        T result = default(T);
        
        // The first match wins, so when two patterns could match, the dictionary's enumeration
        // order decides.
        foreach (var regex in map)
        {
            if (regex.Value != null && input != null && regex.Value.Match(input).Success)
            {
                result = regex.Key;
                break;
            }
        }
        
        return result;
    }

    private LevelConfigData.SpawnableMechanic getSpawnableMechanicData(LevelRawData levelDataRaw)
    {
        LevelConfigData.SpawnableMechanic spawnableMechanic = new LevelConfigData.SpawnableMechanic();
        // NONE remains only when there is no drop-down entry; an entry whose type matches no
        // pattern gets Matches' default instead.
        spawnableMechanic.elementType = ElementType.NONE;
        // Only the first drop-down entry is read. A JSON with no dropDowns field leaves the array
        // null, and no spawnable is set.
        if (levelDataRaw.dropDowns != null && levelDataRaw.dropDowns.Length > 0)
        {
            var dropDown = levelDataRaw.dropDowns[0];
            spawnableMechanic.elementType = this.Matches(dropDown.type, SpawnableElementTypeMap);
            spawnableMechanic.concurrentLimit = dropDown.concurrents;
            // Stored as a 0 to 1 fraction; see castProbability.
            spawnableMechanic.probability = castProbability(dropDown.probability);
            spawnableMechanic.exceptColumns = getExceptColumns(dropDown.exceptColumns);
        }
        return spawnableMechanic;
    }

    /// <summary>
    /// Reads every run of digits, whatever separates them, and turns 1-based column numbers into
    /// 0-based indexes: "2, 5;7" gives {1,4,6}. A 0, or a run too long for int, is skipped.
    /// </summary>
    private int[] getExceptColumns(string exceptColumnsRaw)
    {
        var list = new List<int>();

        const string pattern = @"\d+";
        string input = exceptColumnsRaw ?? string.Empty;
        // A missing exceptColumns is read as empty, giving no excepted columns.
        MatchCollection matches = Regex.Matches(input, pattern);

        foreach (Match match in matches)
        {
            int result;
            if (int.TryParse(match.Value, out result) && result > 0)
            {
                list.Add(result - 1);
            }
        }            

        return list.ToArray();
    }

    /// <summary>
    /// Clamps to 0..100 before dividing: 35 gives 0.35, 150 gives 1 and -5 gives 0.
    /// </summary>
    private float castProbability(int percentage)
    {
        float probability = Math.Max(0, Math.Min(percentage, 100))/100f;
        return probability;
    }

    /// <summary>
    /// Always three scores in first, second, third order; no ordering between them is checked.
    /// </summary>
    private int[] getStarScores(LevelRawData levelRawData)
    {
        return new int[]
            {
                levelRawData.firstStar,
                levelRawData.secondStar,
                levelRawData.thirdStar
            };
    }
}

/// <summary>
/// Pairs a goal's element descriptor with the amount required; AddGoalToList builds one per
/// recognised goal slot.
/// </summary>
public struct GoalStruct
{
    public ElementDescriptor descriptor;
    public int amount;
    
    /// <summary>
    /// Takes the amount first and the descriptor second, the reverse of the field order.
    /// </summary>
    public GoalStruct(int elementAmount, ElementDescriptor elementDescriptor)
    {
        descriptor = elementDescriptor;
        amount = elementAmount;
    }
}
