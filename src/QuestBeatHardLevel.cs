/*
 * Quest that is complete when one specific hard level is beaten. Init takes the next number from
 * the "QuestIndex" counter, persists type, reward, current and target levels under keys suffixed
 * with that number and registers it in the active list; HasBeatLevel, LoadFromPlayerPrefs and
 * DeletePlayerPrefs then update, read or remove the same keys.
 */
using System;
using UnityEngine;

public class QuestBeatHardLevel : QuestAbstract
{
    protected LevelNumber currentLevel = LevelNumber.FIRST;
    protected LevelNumber targetLevel = LevelNumber.FIRST;

    public virtual void Init(LevelNumber targetLevel, int rewardAmount)
    {
        // Starts at NONE rather than the field default FIRST, so nothing counts until HasBeatLevel
        // records the target.
        this.currentLevel = LevelNumber.NONE;
        this.targetLevel = targetLevel;
        this.rewardAmount = rewardAmount;
        this.addedTime = DateTime.Now;

        questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", questIndex);

        questType = QuestTypes.PASS_HARD_LEVEL;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(), (int)questType);

        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(), rewardAmount);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(), (int)targetLevel);
        
        AddToQuestIndex();
    }
    
    public void HasBeatLevel(LevelNumber levelNumber)
    {
        // Only the exact target counts; afterwards current equals target, so the inherited
        // IsReadyToBeCollected check is satisfied.
        if (levelNumber == targetLevel)
        {
            this.currentLevel = levelNumber;
            PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
        }
    }
    
    public override int GetTargetAmount()
    {
        return (int)targetLevel;
    }
    
    public override int GetCurrentAmount()
    {
        return (int)currentLevel;
    }
    
    /// <summary>
    /// Expects questIndex to be set first via SetQuestIndex; missing keys fall back to reward 10
    /// and level FIRST.
    /// </summary>
    public void LoadFromPlayerPrefs ()
    {
        this.rewardAmount       = PlayerPrefs.GetInt("QuestRewardAmount" + questIndex.ToString(), 10);

        this.currentLevel       = (LevelNumber)   PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), (int)LevelNumber.FIRST);
        this.targetLevel        = (LevelNumber)   PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), (int)LevelNumber.FIRST);
    }
    
    public override void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteKey("QuestType" + questIndex);
        PlayerPrefs.DeleteKey("QuestRewardAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestCurrentAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestTargetAmount" + questIndex.ToString());
        base.DeletePlayerPrefs();
    }
}
