/*
 * Variant of QuestReachLevel whose Init tags the quest as BIT_HUNTER; it records starting, current
 * and ending level and the reward, and persists them under index-suffixed PlayerPrefs keys.
 */
using System;
using UnityEngine;

public class QuestBitTheHunter : QuestReachLevel
{
    
    public override void Init(LevelNumber startingLevel, LevelNumber endingLevel, int rewardAmount)
    {
        this.startingLevel = startingLevel;
        this.currentLevel = startingLevel;
        this.endingLevel = endingLevel;
        this.rewardAmount = rewardAmount;
        this.addedTime = DateTime.Now;

        // Takes the next number from the shared "QuestIndex" counter, so each new quest gets a
        // fresh key suffix.
        questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", questIndex);

        questType = QuestTypes.BIT_HUNTER;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(), (int)questType);

        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(), rewardAmount);
        PlayerPrefs.SetInt("QuestStartAmount" + questIndex.ToString(), (int)startingLevel);
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), (int)currentLevel);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(), (int)endingLevel);
        
        AddToQuestIndex();
    }
}
