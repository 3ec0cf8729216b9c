/*
 * Base quest type holding the reward, type and PlayerPrefs index shared by all quest variants,
 * plus the bookkeeping for the comma-separated "QuestIndexes" list of active quests. Subclasses
 * allocate an index in Init, write their own index-suffixed keys, then call AddToQuestIndex; their
 * DeletePlayerPrefs overrides remove those keys and chain to the base, which calls
 * DeleteFromQuestIndex.
 */
using System;
using UnityEngine;

public class QuestAbstract
{
    public enum QuestTypes 
    {
        NOTYPE = 0,
	    COLLECT_ELEMENTS = 1,
	    PASS_LEVEL = 2,
	    BIT_HUNTER = 3,
        PASS_HARD_LEVEL = 4,
	    COLLECT_COINS = 5,
        FB_CONNECT_TO_FB = 6,
        FB_SHARE_RESULT = 7,
	    USE_BOOSTER = 8,
        FIND_COIN_POT = 9
    }

    protected int rewardAmount;
    protected int questIndex;
    public QuestTypes questType;
    protected DateTime addedTime = DateTime.Now;


    public int GetQuestIndex()
    {
        return questIndex;
    }

    /// <summary>
    /// Reads the type saved under "QuestType" plus the index; returns 0 (NOTYPE) when nothing was
    /// saved, so it is meaningful only after SetQuestIndex.
    /// </summary>
    public int GetSavedQuestType()
    {
        return PlayerPrefs.GetInt("QuestType" + questIndex.ToString(), 0);
    }

    public QuestTypes GetQuestType()
    {
        return questType;
    }
    
    public int GetRewardAmount()
    {
        return rewardAmount;
    }
    
    public virtual int GetStartingAmount()
    {
        return 0;
    }
    
    public virtual int GetTargetAmount()
    {
        return 1;
    }

    public virtual int GetCurrentAmount()
    {
        return 1;
    }

    public void SetQuestIndex(int questIndex)
    {
        this.questIndex = questIndex;
    }
    
    public void AddToQuestIndex()
    {
        // Appends this index, adding a comma only when the list is non-empty: "" becomes "4", then
        // "4,7".
        string questIndexes = PlayerPrefs.GetString("QuestIndexes", string.Empty);
        if (questIndexes != string.Empty)
            questIndexes += ",";

        PlayerPrefs.SetString("QuestIndexes", questIndexes + questIndex.ToString());
    }
    
    /// <summary>
    /// With the base amounts (1 of 1) this is true; subclasses that override the amounts change the
    /// outcome.
    /// </summary>
    public virtual bool IsReadyToBeCollected()
    {
        return GetCurrentAmount() >= GetTargetAmount();
    }
    
    public virtual void DeletePlayerPrefs()
    {
        DeleteFromQuestIndex();
    }
    
    /// <summary>
    /// Rebuilds the list without every entry equal to questIndex, e.g. "3,5,7" with index 5 becomes
    /// "3,7"; Int32.Parse throws if an entry is not a number.
    /// </summary>
    public void DeleteFromQuestIndex()
    {
        string questIndexes = PlayerPrefs.GetString("QuestIndexes", string.Empty);
        if (questIndexes != string.Empty)
        {
            string[] array = questIndexes.Split(new []{','});
            if (array.Length > 0)
            {
                string newQuestIndexes = string.Empty;

                for (int i=0; i<array.Length; ++i)
                {
                    int index = Int32.Parse(array[i]);
                    if (index != questIndex)
                    {
                        if (newQuestIndexes != string.Empty)
                            newQuestIndexes += ",";

                        newQuestIndexes += index.ToString();
                    }
                }
                
                PlayerPrefs.SetString("QuestIndexes", newQuestIndexes);
            }
        }
    }

}
