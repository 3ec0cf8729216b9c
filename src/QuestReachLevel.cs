/*
 * Quest whose progress is a level number moving from startingLevel toward endingLevel. Every field
 * is mirrored in PlayerPrefs under keys suffixed with questIndex. Init allocates a fresh index
 * from the "QuestIndex" counter and writes all keys. LoadFromPlayerPrefs reads them back for an
 * index already set through SetQuestIndex. UpdateLevel only moves progress forward.
 */
using UnityEngine;
using System;

public class QuestReachLevel : QuestAbstract
{
    /// <summary>
    /// Stored as the quest's starting, current and target amounts via the overrides below.
    /// </summary>
    protected LevelNumber startingLevel;
    protected LevelNumber currentLevel;
    protected LevelNumber endingLevel;

    public QuestReachLevel()
    {
        startingLevel = (LevelNumber)1;
        currentLevel = (LevelNumber)1;
        endingLevel = (LevelNumber)1;
    }

    public virtual void Init(LevelNumber startingLevel,
                             LevelNumber endingLevel,
                             int rewardAmount)
    {
        this.startingLevel = startingLevel;
        this.currentLevel = startingLevel;
        this.endingLevel = endingLevel;
        this.rewardAmount = rewardAmount;

        this.addedTime = DateTime.Now;

        // Allocates the next index and saves the counter. For example, a counter of 4 gives this
        // quest index 5 and leaves the counter at 5.
        this.questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", this.questIndex);

        this.questType = QuestTypes.PASS_LEVEL;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(),
                           (int)this.questType);
        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(),
                           this.rewardAmount);
        PlayerPrefs.SetInt("QuestStartAmount" + questIndex.ToString(),
                           (int)this.startingLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(),
                           (int)this.currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(),
                           (int)this.endingLevel);

        AddToQuestIndex();
    }

    public void UpdateLevel(LevelNumber levelNumber)
    {
        // Max keeps progress from moving backwards. For example, with current at 8, an update to 6
        // leaves it at 8.
        currentLevel = (LevelNumber)(Mathf.Max((int)levelNumber,
                                               (int)currentLevel));
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(),
                           (int)this.currentLevel);
    }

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
    /// Replaces the range and resets progress to the new start. The reward and index are kept.
    /// </summary>
    public void UpdateQuestDueToDataLoadFromServer(LevelNumber startingLevel,
                                                   LevelNumber endingLevel)
    {
        this.startingLevel = startingLevel;
        this.currentLevel = startingLevel;
        this.endingLevel = endingLevel;

        PlayerPrefs.SetInt("QuestStartAmount" + questIndex.ToString(), 
                           (int)this.startingLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(),
                           (int)this.currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(),
                           (int)this.endingLevel);
    }

    public void LoadFromPlayerPrefs()
    {
        // Missing keys fall back to a reward of 10 and level 1 for all three levels.
        rewardAmount = PlayerPrefs.GetInt("QuestRewardAmount" + questIndex.ToString(), 10);
        startingLevel = (LevelNumber)PlayerPrefs.GetInt("QuestStartAmount" + questIndex.ToString(), 1);
        currentLevel = (LevelNumber)PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), 1);
        endingLevel = (LevelNumber)PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), 1);
    }
    public override void DeletePlayerPrefs()
    {
        // Concatenating the int index gives the same key as ToString.
        PlayerPrefs.DeleteKey("QuestType" + questIndex);
        PlayerPrefs.DeleteKey("QuestRewardAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestStartAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestCurrentAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestTargetAmount" + questIndex.ToString());
        base.DeletePlayerPrefs();
    }
}
