/*
 * Defines the whole player profile that game code reads and changes: lives with refill and
 * unlimited-life timestamps, daily bonus and coin pot times, gems and coins, map and level
 * position, moves, booster counts, pre-level boosters, per-level scores, stars and difficulty,
 * island and bird rewards, tutorial flags and coin quest status. Implementations own this state;
 * callers go only through these members, so any persistence sits behind them.
 */
using System;
using System.Collections.Generic;

public interface IPlayer {

    //life------------
    void AddLife(int lifeAmount);
    void DecreaseLife();

    /// <summary>
    /// refreshes amount of lives automatically
    /// </summary>
    /// <param name="tickTimer">if true, repeats automatically</param>
    void RefreshLife(bool tickTimer = true);
    
    int Life { get; set; }
    /// <summary>
    /// Timestamps for life refills and the unlimited-lives period are settable, so implementations
    /// can restore them from saved data.
    /// </summary>
    DateTime LifeLastIncreasedTime { get; set; }
    DateTime LifeUnlimitedStartedTime { get; set; }

    /// <summary>
    /// IsLifeUnlimited is read-only, so callers cannot set it directly; StartUnlimitedLives and
    /// LifeUnlimitedStartedTime are the settable routes.
    /// </summary>
    bool IsLifeUnlimited { get; }
    void StartUnlimitedLives();


    //daily bonus-------
    DateTime LastDailyBonusTime { get; set; }

    /// <summary>
    /// Read-only and paired with the settable LastDailyBonusTime above.
    /// </summary>
    bool HasDailyBonusChance { get; }


    //coin pot------------
    DateTime LastCoinPotTime { get; set; }


    //gem---------
    int Gem { get; set; }


    //coin-----
    int Coin { get; set; }

    
    // chapter & level numbers
    MapNumber MapNumber { get; set; }
    MapNumber PrevMapNumber { get; set; }
    LevelNumber LevelNumber { get; set; }
    /// <summary>
    /// Read-only here; it changes only through SetLastPlayedLevelNumber below.
    /// </summary>
    LevelNumber LastPlayedLevelNumber { get; }
    void SetLastPlayedLevelNumber(LevelNumber levelNumber);

    //-----last played level score and stars
    int LastPlayedScore { get; set; }
    int LastPlayedStars { get; set; }

    bool SuccessfullyBeatLastLevel { get; set; }


    //moves----
    /// <summary>
    /// Player must decrease for a move or add by 5 for extra moves
    /// </summary>
    PlayerMoves Moves { get; set; }
    /// <summary>
    /// Kept apart from Moves, so a level's move count and its remainder can differ.
    /// </summary>
    PlayerMoves RemainderMoves { get; set; }
    int turnAttemptCount { get; set; }
    int extraMovesCount { get; set; }

    void RefreshBoosterAssets();
    /// <summary>
    /// Returns whether the booster is held and passes its count out, so one call gives both.
    /// </summary>
    bool HasBoosterAsset(BoosterType boosterType, out int amount);
    void SetBoosterAsset(BoosterType boosterType, int amount);
    /// <summary>
    /// The amount defaults to 1, while DecreaseBoosterAsset takes no amount at all.
    /// </summary>
    void IncreaseBoosterAsset(BoosterType type, int amount = 1);
    void DecreaseBoosterAsset(BoosterType type);


    //prelevel boosters list-------
    void AddToPreLevelBoosterList(BoosterType type);
    void RemoveFromPreLevelBoosterList(BoosterType type);
    /// <summary>
    /// Returned as a HashSet, so each booster type appears in it at most once.
    /// </summary>
    HashSet<BoosterType> GetPreLevelBoosterList();


    //level scores and stars
    int GetScore(LevelNumber levelNumber);
    void SetScore(LevelNumber levelNumber, int score);

    int GetStars(LevelNumber levelNumber);
    void SetStars(LevelNumber levelNumber, int stars);

    /// <summary>
    /// These lists are plain ints with no level number attached, unlike GetScore and GetStars.
    /// </summary>
    List<int> GetScoreList();
    List<int> GetStarsList();

    void AddToDifficultyLevelList(LevelNumber levelNumber, int difficulty);
    int GetLevelDifficulty(LevelNumber levelNumber);

    void AddToHunterLevelList(LevelNumber levelNumber);
    bool IsHunterLevel(LevelNumber levelNumber);


    //islands rewards-------
    void AddIsland(Island island);
    List<Island> GetIslands();

    int GetCurrentStarsOnTheIsland(MapNumber mapNumber);
    int GetTotalStarsOnTheIsland(MapNumber mapNumber);


    //birds rewards-------
    void AddBird(Bird bird);
    List<Bird> GetBirds();
    Bird GetCurrentProgressBird();
    /// <summary>
    /// Bird rewards are tracked by integer index rather than by Bird object.
    /// </summary>
    bool DidReceiveBirdReward(int birdIndex);
    void SetBirdRewardReceived(int birdIndex);    


    void DeleteSavedData();


    bool IsLevelLocked(LevelNumber levelNumber);

    bool IsTutorialViewed(LevelNumber levelNumber);

    void SetTutorialViewed(LevelNumber levelNumber);

    string GetTestGroup();


    CoinQuest coinQuest { get; set; }

    void SetCoinQuestStatus(CoinQuestStatus status);
}
