/*
 * Quest tracking progress from a starting level to an ending level. Init takes the next quest
 * index and persists start, current, target and reward under index-suffixed keys; UpdateLevel
 * advances the current level, UpdateQuestDueToDataLoadFromServer rebases the range, and
 * LoadFromPlayerPrefs and DeletePlayerPrefs restore or remove those keys.
 */
using System;
using UnityEngine;

public class QuestFindCoinPot : QuestAbstract
{
    protected LevelNumber startingLevel = LevelNumber.FIRST;
    protected LevelNumber currentLevel = LevelNumber.FIRST;
    protected LevelNumber endingLevel = LevelNumber.FIRST;

    public virtual void Init(LevelNumber startingLevel, LevelNumber endingLevel, int rewardAmount)
    {
        this.startingLevel = startingLevel;
        // Current starts at the starting level, so no progress is counted at creation.
        this.currentLevel = startingLevel;
        this.endingLevel = endingLevel;
        this.rewardAmount = rewardAmount;
        this.addedTime = DateTime.Now;

        questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", questIndex);

        questType = QuestTypes.FIND_COIN_POT;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(), (int)questType);

        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(), rewardAmount);
        PlayerPrefs.SetInt("QuestStartAmount" + questIndex.ToString(), (int)startingLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(), (int)endingLevel);
        
        AddToQuestIndex();
    }
    
    public void UpdateLevel(LevelNumber levelNumber)
    {
        // Keeps the highest level seen: current 5 with level 3 stays 5, with level 8 becomes 8;
        // the result is saved at once.
        currentLevel = (LevelNumber)Mathf.Max((int)levelNumber, (int)currentLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
    }
    
    /// <summary>
    /// Overrides the base 0 so the range starts at startingLevel; with the inherited check the
    /// quest is ready once current reaches endingLevel.
    /// </summary>
    public override int GetStartingAmount()
    {
        return (int)startingLevel;
    }
    
    public override int GetTargetAmount()
    {
        return (int)endingLevel;
    }
    
    public override int GetCurrentAmount()
    {
        return (int)currentLevel;
    }

    /// <summary>
    /// Replaces the level range and resets current to the new start, discarding earlier progress,
    /// then saves all three values.
    /// </summary>
    public void UpdateQuestDueToDataLoadFromServer(LevelNumber startingLevel, LevelNumber endingLevel)
    {
        this.startingLevel = startingLevel;
        this.currentLevel = startingLevel;
        this.endingLevel = endingLevel;
        PlayerPrefs.SetInt("QuestStartAmount" + questIndex.ToString(), (int)startingLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(), (int)endingLevel);
    }
    
    /// <summary>
    /// Requires questIndex to be set first; missing keys fall back to reward 10 and level FIRST.
    /// </summary>
    public void LoadFromPlayerPrefs ()
    {
        this.rewardAmount               = PlayerPrefs.GetInt("QuestRewardAmount" + questIndex.ToString(), 10);

        this.startingLevel      = (LevelNumber)PlayerPrefs.GetInt("QuestStartAmount" + questIndex.ToString(), (int)LevelNumber.FIRST);
        this.currentLevel       = (LevelNumber)PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), (int)LevelNumber.FIRST);
        this.endingLevel        = (LevelNumber)PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), (int)LevelNumber.FIRST);
    }
    
    public override void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteKey("QuestType" + questIndex);
        PlayerPrefs.DeleteKey("QuestRewardAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestStartAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestCurrentAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestTargetAmount" + questIndex.ToString());
        base.DeletePlayerPrefs();
    }
}
