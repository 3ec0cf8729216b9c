using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The player's progress and belongings, kept in PlayerPrefs and written to disk on every change.
/// Lives: 5 at most, one more every 1800 s counted from LifeLastIncreasedTime, unlimited for 7200 s
/// from LifeUnlimitedStartedTime. Islands and birds come from their data folders; difficulty and
/// hunter (pirate) levels from the level files of the islands' levels. Moves, the pre-level booster
/// set, the previous map and the last game's result last for the session only.
/// </summary>
public class Player : IPlayer, ObserverInterface
{
    private const int MAX_LIFE = 5;
    private const int LIFE_REFILL_SECONDS = 1800;
    private const int UNLIMITED_LIFE_SECONDS = 7200;
    private const int DAILY_BONUS_SECONDS = 18 * 3600;
    private const int COIN_QUEST_LEVEL_COUNT = 15;

    /// <summary>
    /// What a time that was never set reads as: long past, so every wait on it is over.
    /// </summary>
    private static readonly DateTime LONG_AGO = new DateTime(2018, 1, 1);

    [Inject]
    public PlayerGems playerGems { get; set; }

    [Inject]
    public PlayerLife playerLife { get; set; }

    [Inject]
    public PlayerLifeTimer playerLifeTimer { get; set; }

    [Inject]
    public PlayerBoosterAsset playerBoosterAsset { get; set; }

    private List<int> scores;
    private List<int> stars;
    private HashSet<int> tutorialsViewed;
    private HashSet<int> birdRewardsReceived;
    private HashSet<BoosterType> preLevelBoosters;
    private List<Island> islands = new List<Island>();
    private List<Bird> birds = new List<Bird>();
    private Dictionary<int, int> levelDifficulties = new Dictionary<int, int>();
    private HashSet<int> hunterLevels = new HashSet<int>();
    private CoinQuest theCoinQuest;

    public Player()
    {
        Load();
        LoadIslands();
        LoadBirds();
        LoadLevels();
    }

    [PostConstruct]
    public void OnPostConstruct()
    {
        playerLifeTimer.Attach(this);
        playerGems.SetAmount(Gem, false);
        playerLife.SetCount(Life);
        RefreshLife(true);
    }

    /// <summary>
    /// A life countdown that ran out grants what is due and starts the next one.
    /// </summary>
    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == playerLifeTimer && playerLifeTimer.GetState() == PlayerLifeTimer.State.STOP)
        {
            RefreshLife(true);
        }
    }

    //life------------
    public void AddLife(int lifeAmount)
    {
        RefreshLife(false);
        Life = Life + lifeAmount;
    }

    /// <summary>
    /// No life is lost while lives are unlimited.
    /// </summary>
    public void DecreaseLife()
    {
        RefreshLife(false);
        if (!IsLifeUnlimited && Life > 0)
        {
            Life = Life - 1;
        }
    }

    /// <summary>
    /// Grants a life for each full 1800 s since LifeLastIncreasedTime, up to 5; the next countdown
    /// runs from the last life granted. With tickTimer the life timer restarts on the result, and when
    /// its countdown runs out it comes back here.
    /// </summary>
    public void RefreshLife(bool tickTimer = true)
    {
        if (Life < MAX_LIFE)
        {
            DateTime lastTime = LifeLastIncreasedTime;
            int gained = (int)((DateTime.Now - lastTime).TotalSeconds / LIFE_REFILL_SECONDS);
            if (gained > 0)
            {
                LifeLastIncreasedTime = lastTime.AddSeconds(gained * LIFE_REFILL_SECONDS);
                Life = Life + gained;
            }
        }

        if (tickTimer)
        {
            if (IsLifeUnlimited)
            {
                playerLifeTimer.Tick(int.MaxValue, LifeUnlimitedStartedTime);
            }
            else
            {
                playerLifeTimer.Tick(Life, LifeLastIncreasedTime);
            }
        }
    }

    /// <summary>
    /// Between 0 and 5. Losing a life from full starts the countdown to the next one.
    /// </summary>
    public int Life
    {
        get { return PlayerPrefs.GetInt("Life", MAX_LIFE); }
        set
        {
            int life = Math.Max(0, Math.Min(value, MAX_LIFE));
            if (Life >= MAX_LIFE && life < MAX_LIFE)
            {
                LifeLastIncreasedTime = DateTime.Now;
            }
            PlayerPrefs.SetInt("Life", life);
            PlayerPrefs.Save();
            playerLife.SetCount(life);
        }
    }

    public DateTime LifeLastIncreasedTime
    {
        get { return GetTime("LifeLastIncreasedTime", DateTime.Now); }
        set { SetTime("LifeLastIncreasedTime", value); }
    }

    public DateTime LifeUnlimitedStartedTime
    {
        get { return GetTime("LifeUnlimitedStartedTime", LONG_AGO); }
        set { SetTime("LifeUnlimitedStartedTime", value); }
    }

    public bool IsLifeUnlimited
    {
        get { return (DateTime.Now - LifeUnlimitedStartedTime).TotalSeconds < UNLIMITED_LIFE_SECONDS; }
    }

    public void StartUnlimitedLives()
    {
        Life = Math.Max(Life, MAX_LIFE);
        LifeUnlimitedStartedTime = DateTime.Now;
        playerLifeTimer.Tick(int.MaxValue, LifeUnlimitedStartedTime);
    }


    //daily bonus-------
    public DateTime LastDailyBonusTime
    {
        get { return GetTime("LastDailyBonusTime", LONG_AGO); }
        set { SetTime("LastDailyBonusTime", value); }
    }

    /// <summary>
    /// One spin every 18 hours.
    /// </summary>
    public bool HasDailyBonusChance
    {
        get { return (DateTime.Now - LastDailyBonusTime).TotalSeconds >= DAILY_BONUS_SECONDS; }
    }


    //coin pot------------
    public DateTime LastCoinPotTime
    {
        get { return GetTime("LastCoinPotTime", LONG_AGO); }
        set { SetTime("LastCoinPotTime", value); }
    }


    //gem---------
    /// <summary>
    /// Every change reaches the gem views through PlayerGems, keeping the count before it so a gain
    /// can be counted up.
    /// </summary>
    public int Gem
    {
        get { return PlayerPrefs.GetInt("Gem", 0); }
        set
        {
            PlayerPrefs.SetInt("Gem", value);
            PlayerPrefs.Save();
            playerGems.SetAmount(value, true);
        }
    }


    //coin-----
    /// <summary>
    /// The quest coins, the same balance QuestManager adds to and spends.
    /// </summary>
    public int Coin
    {
        get { return PlayerPrefs.GetInt("QuestCoinAmount", 0); }
        set
        {
            PlayerPrefs.SetInt("QuestCoinAmount", value);
            PlayerPrefs.Save();
        }
    }


    // chapter & level numbers
    public MapNumber MapNumber
    {
        get { return (MapNumber)PlayerPrefs.GetInt("MapNumber", 1); }
        set
        {
            PlayerPrefs.SetInt("MapNumber", (int)value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 0 until an island is left in this session.
    /// </summary>
    public MapNumber PrevMapNumber { get; set; }

    public LevelNumber LevelNumber
    {
        get { return (LevelNumber)PlayerPrefs.GetInt("LevelNumber", 1); }
        set
        {
            PlayerPrefs.SetInt("LevelNumber", (int)value);
            PlayerPrefs.Save();
        }
    }

    public LevelNumber LastPlayedLevelNumber
    {
        get { return (LevelNumber)PlayerPrefs.GetInt("LastPlayedLevelNumber", 0); }
    }

    public void SetLastPlayedLevelNumber(LevelNumber levelNumber)
    {
        PlayerPrefs.SetInt("LastPlayedLevelNumber", (int)levelNumber);
        PlayerPrefs.Save();
    }

    //-----last played level score and stars
    public int LastPlayedScore { get; set; }
    public int LastPlayedStars { get; set; }

    public bool SuccessfullyBeatLastLevel { get; set; }


    //moves----
    public PlayerMoves Moves { get; set; }
    public PlayerMoves RemainderMoves { get; set; }
    public int turnAttemptCount { get; set; }
    public int extraMovesCount { get; set; }

    /// <summary>
    /// Tells the booster views the stock of every booster type.
    /// </summary>
    public void RefreshBoosterAssets()
    {
        foreach (BoosterType boosterType in Enum.GetValues(typeof(BoosterType)))
        {
            if (boosterType == BoosterType.NONE)
            {
                continue;
            }
            int amount;
            HasBoosterAsset(boosterType, out amount);
            playerBoosterAsset.SetAmount(boosterType, amount);
        }
    }

    public bool HasBoosterAsset(BoosterType boosterType, out int amount)
    {
        amount = PlayerPrefs.GetInt("BoosterAsset" + boosterType.ToString(), 0);
        return amount > 0;
    }

    public void SetBoosterAsset(BoosterType boosterType, int amount)
    {
        PlayerPrefs.SetInt("BoosterAsset" + boosterType.ToString(), amount);
        PlayerPrefs.Save();
        playerBoosterAsset.SetAmount(boosterType, amount);
    }

    public void IncreaseBoosterAsset(BoosterType type, int amount = 1)
    {
        int held;
        HasBoosterAsset(type, out held);
        SetBoosterAsset(type, held + amount);
    }

    public void DecreaseBoosterAsset(BoosterType type)
    {
        int held;
        if (HasBoosterAsset(type, out held))
        {
            SetBoosterAsset(type, held - 1);
        }
    }


    //prelevel boosters list-------
    public void AddToPreLevelBoosterList(BoosterType type)
    {
        preLevelBoosters.Add(type);
    }

    public void RemoveFromPreLevelBoosterList(BoosterType type)
    {
        preLevelBoosters.Remove(type);
    }

    /// <summary>
    /// The live set: what is removed later shows in the set already handed out.
    /// </summary>
    public HashSet<BoosterType> GetPreLevelBoosterList()
    {
        return preLevelBoosters;
    }


    //level scores and stars
    /// <summary>
    /// -1 for a level without a score.
    /// </summary>
    public int GetScore(LevelNumber levelNumber)
    {
        return GetLevelValue(scores, levelNumber);
    }

    public void SetScore(LevelNumber levelNumber, int score)
    {
        SetLevelValue(scores, levelNumber, score, "Scores");
    }

    /// <summary>
    /// -1 for a level without a score.
    /// </summary>
    public int GetStars(LevelNumber levelNumber)
    {
        return GetLevelValue(stars, levelNumber);
    }

    public void SetStars(LevelNumber levelNumber, int stars)
    {
        SetLevelValue(this.stars, levelNumber, stars, "Stars");
    }

    /// <summary>
    /// Level n's score is at n - 1, so the count is the number of levels beaten.
    /// </summary>
    public List<int> GetScoreList()
    {
        return scores;
    }

    public List<int> GetStarsList()
    {
        return stars;
    }

    public void AddToDifficultyLevelList(LevelNumber levelNumber, int difficulty)
    {
        levelDifficulties[(int)levelNumber] = difficulty;
    }

    public int GetLevelDifficulty(LevelNumber levelNumber)
    {
        int difficulty;
        return levelDifficulties.TryGetValue((int)levelNumber, out difficulty) ? difficulty : LevelDifficulty.NORMAL;
    }

    public void AddToHunterLevelList(LevelNumber levelNumber)
    {
        hunterLevels.Add((int)levelNumber);
    }

    public bool IsHunterLevel(LevelNumber levelNumber)
    {
        return hunterLevels.Contains((int)levelNumber);
    }


    //islands rewards-------
    public void AddIsland(Island island)
    {
        islands.Add(island);
    }

    public List<Island> GetIslands()
    {
        return islands;
    }

    public int GetCurrentStarsOnTheIsland(MapNumber mapNumber)
    {
        Island island = islands[(int)mapNumber - 1];
        int total = 0;
        for (int level = island.StartingLevel; level <= island.EndingLevel; level++)
        {
            total += Mathf.Max(GetStars((LevelNumber)level), 0);
        }
        return total;
    }

    public int GetTotalStarsOnTheIsland(MapNumber mapNumber)
    {
        Island island = islands[(int)mapNumber - 1];
        return (island.EndingLevel - island.StartingLevel + 1) * 3;
    }


    //birds rewards-------
    public void AddBird(Bird bird)
    {
        birds.Add(bird);
    }

    public List<Bird> GetBirds()
    {
        return birds;
    }

    /// <summary>
    /// The first bird whose reward is not received yet, null when every reward is received.
    /// </summary>
    public Bird GetCurrentProgressBird()
    {
        for (int i = 0; i < birds.Count; i++)
        {
            if (!DidReceiveBirdReward(birds[i].Data.index))
            {
                return birds[i];
            }
        }
        return null;
    }

    public bool DidReceiveBirdReward(int birdIndex)
    {
        return birdRewardsReceived.Contains(birdIndex);
    }

    public void SetBirdRewardReceived(int birdIndex)
    {
        birdRewardsReceived.Add(birdIndex);
        SetIntList("BirdRewardsReceived", birdRewardsReceived);
    }


    /// <summary>
    /// Forgets the player's saved progress and belongings; the A/B test group stays.
    /// </summary>
    public void DeleteSavedData()
    {
        string[] keys = { "Life", "LifeLastIncreasedTime", "LifeUnlimitedStartedTime", "LastDailyBonusTime",
            "LastCoinPotTime", "Gem", "QuestCoinAmount", "MapNumber", "LevelNumber", "LastPlayedLevelNumber",
            "Scores", "Stars", "TutorialsViewed", "BirdRewardsReceived" };
        foreach (string key in keys)
        {
            PlayerPrefs.DeleteKey(key);
        }
        foreach (BoosterType boosterType in Enum.GetValues(typeof(BoosterType)))
        {
            PlayerPrefs.DeleteKey("BoosterAsset" + boosterType.ToString());
        }
        coinQuest.DeletePlayerPrefs();
        PlayerPrefs.Save();

        Load();
        playerGems.SetAmount(Gem, false);
        playerLife.SetCount(Life);
        RefreshLife(true);
        RefreshBoosterAssets();
    }


    /// <summary>
    /// Levels up to the one after the last beaten are open.
    /// </summary>
    public bool IsLevelLocked(LevelNumber levelNumber)
    {
        return (int)levelNumber > scores.Count + 1;
    }

    public bool IsTutorialViewed(LevelNumber levelNumber)
    {
        return tutorialsViewed.Contains((int)levelNumber);
    }

    public void SetTutorialViewed(LevelNumber levelNumber)
    {
        tutorialsViewed.Add((int)levelNumber);
        SetIntList("TutorialsViewed", tutorialsViewed);
    }

    /// <summary>
    /// "A" or "B" as StatsManager drew it, empty before it did.
    /// </summary>
    public string GetTestGroup()
    {
        return PlayerPrefs.GetString("ABTestGroup", string.Empty);
    }


    /// <summary>
    /// A quest set here replaces the kept one.
    /// </summary>
    public CoinQuest coinQuest
    {
        get { return theCoinQuest; }
        set
        {
            theCoinQuest.DeletePlayerPrefs();
            theCoinQuest = value;
            theCoinQuest.SaveToPlayerPrefs();
        }
    }

    public void SetCoinQuestStatus(CoinQuestStatus status)
    {
        coinQuest.SetStatus(status);
    }


    /// <summary>
    /// Reads what PlayerPrefs keeps and starts the session's state afresh. The first time, the coin
    /// quest is given on the 15 levels after ViewConstant.COIN_QUEST_SHOW_LEVEL; a player already past
    /// its first level takes no part.
    /// </summary>
    private void Load()
    {
        scores = GetIntList("Scores");
        stars = GetIntList("Stars");
        tutorialsViewed = new HashSet<int>(GetIntList("TutorialsViewed"));
        birdRewardsReceived = new HashSet<int>(GetIntList("BirdRewardsReceived"));
        preLevelBoosters = new HashSet<BoosterType>();

        PrevMapNumber = (MapNumber)0;
        LastPlayedScore = 0;
        LastPlayedStars = 0;
        SuccessfullyBeatLastLevel = false;
        Moves = 0;
        RemainderMoves = 0;
        turnAttemptCount = 0;
        extraMovesCount = 0;

        theCoinQuest = new CoinQuest();
        theCoinQuest.LoadFromPlayerPrefs();
        if (theCoinQuest.status == CoinQuestStatus.NOT_SET)
        {
            int firstLevel = ViewConstant.COIN_QUEST_SHOW_LEVEL + 1;
            for (int i = 0; i < COIN_QUEST_LEVEL_COUNT; i++)
            {
                theCoinQuest.levels.Add((LevelNumber)(firstLevel + i));
                theCoinQuest.collects.Add(false);
            }
            theCoinQuest.status = scores.Count < firstLevel ? CoinQuestStatus.AVAILABLE : CoinQuestStatus.NOT_PARTICIPATED;
            theCoinQuest.SaveToPlayerPrefs();
        }
    }

    /// <summary>
    /// Data/Islands/1, 2, ... in map order, up to the first number without a file.
    /// </summary>
    private void LoadIslands()
    {
        for (int number = 1; ; number++)
        {
            TextAsset asset = Resources.Load<TextAsset>(ViewConstant.DATA_FOLDER_ISLANDS + "/" + number);
            if (asset == null)
            {
                break;
            }
            AddIsland(new Island(JsonUtility.FromJson<IslandData>(asset.text)));
        }
    }

    /// <summary>
    /// Data/Birds/1, 2, ... in birdpedia order, up to the first number without a file.
    /// </summary>
    private void LoadBirds()
    {
        for (int number = 1; ; number++)
        {
            TextAsset asset = Resources.Load<TextAsset>(ViewConstant.DATA_FOLDER_BIRDS + "/" + number);
            if (asset == null)
            {
                break;
            }
            AddBird(new Bird(JsonUtility.FromJson<BirdData>(asset.text)));
        }
    }

    /// <summary>
    /// Takes each level's difficulty, and whether the hunter (a pirate objective) plays it, from the
    /// level files of the islands' levels; a level without a file is skipped.
    /// </summary>
    private void LoadLevels()
    {
        if (islands.Count == 0)
        {
            return;
        }
        Regex pirate = new Regex(@"\bpirate\b", RegexOptions.IgnoreCase);
        for (int level = 1; level <= islands[islands.Count - 1].EndingLevel; level++)
        {
            TextAsset asset = Resources.Load<TextAsset>(ViewConstant.DATA_FOLDER_LEVELS + "/" + level);
            if (asset == null)
            {
                continue;
            }
            LevelRawData levelRawData = JsonUtility.FromJson<LevelRawData>(asset.text);
            AddToDifficultyLevelList((LevelNumber)level, levelRawData.difficulty);
            if (levelRawData.objectiveType != null && pirate.IsMatch(levelRawData.objectiveType))
            {
                AddToHunterLevelList((LevelNumber)level);
            }
        }
    }

    private static int GetLevelValue(List<int> values, LevelNumber levelNumber)
    {
        int index = (int)levelNumber - 1;
        return index >= 0 && index < values.Count ? values[index] : -1;
    }

    /// <summary>
    /// Levels skipped on the way to this one (only server data can skip) get 0.
    /// </summary>
    private static void SetLevelValue(List<int> values, LevelNumber levelNumber, int value, string key)
    {
        while (values.Count < (int)levelNumber)
        {
            values.Add(0);
        }
        values[(int)levelNumber - 1] = value;
        SetIntList(key, values);
    }

    /// <summary>
    /// Lists are kept as "1,3,4", as QuestManager keeps QuestIndexes.
    /// </summary>
    private static List<int> GetIntList(string key)
    {
        List<int> values = new List<int>();
        string text = PlayerPrefs.GetString(key, string.Empty);
        if (text != string.Empty)
        {
            foreach (string value in text.Split(','))
            {
                values.Add(int.Parse(value));
            }
        }
        return values;
    }

    private static void SetIntList(string key, IEnumerable<int> values)
    {
        PlayerPrefs.SetString(key, string.Join(",", values));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Times are kept as DateTime.ToBinary text, as QuestsView keeps QuestLastAcquisitionTime.
    /// </summary>
    private static DateTime GetTime(string key, DateTime defaultTime)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));
        }
        return defaultTime;
    }

    private static void SetTime(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
        PlayerPrefs.Save();
    }
}
