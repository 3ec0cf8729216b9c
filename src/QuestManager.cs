/*
 * Keeps the player's active quests in memory, rebuilds them from PlayerPrefs and forwards gameplay
 * events to the matching quest objects. Quest coins live in PlayerPrefs under "QuestCoinAmount".
 * Each coin change is followed by SaveSelfData and a QUEST_UPDATE state on islandMapSubject, so
 * the map can refresh. LoadQuests restores quests from the comma-separated "QuestIndexes" list. If
 * that list is empty and no quest index was ever allocated, it seeds a starter set instead. New
 * quests come from AddRandomQuest, which reads the kinds already present, asks PickQuestType for a
 * type and lets AddSpecificQuest build and persist it. The injected player, islandMapSubject and
 * databaseManager must be set before any of these methods run.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestManager
{
    [Inject]
    public IPlayer player
    {
        get;set;
    }
    [Inject]
    public IslandMapSubject islandMapSubject
    {
        get;set;
    }
    [Inject]
    public DatabaseManager databaseManager
    {
        get;set;
    }
    /// <summary>
    /// Live quest objects; GetQuestList hands out this same list, so changes made by a caller show
    /// up here too.
    /// </summary>
    private List<QuestAbstract> questList = new List<QuestAbstract>();
    /// <summary>
    /// Scratch list reused by PickQuestType; it is cleared on every call, so it never carries over
    /// between picks.
    /// </summary>
    private List<QuestAbstract.QuestTypes> availableTypesQuestList = new List<QuestAbstract.QuestTypes>();

    /// <summary>
    /// Reads the stored total (0 if the key is missing) and writes back the sum. For example, 12
    /// stored plus an amount of 3 leaves 15.
    /// </summary>
    public void AddCoin(int amount)
    {
        int coinAmount = PlayerPrefs.GetInt("QuestCoinAmount", 0);
        PlayerPrefs.SetInt("QuestCoinAmount", coinAmount + amount);
        databaseManager.SaveSelfData();
        islandMapSubject.SetState(IslandMapSubject.State.QUEST_UPDATE);
    }
    /// <summary>
    /// Subtracts amount from the stored total in the same way AddCoin adds it. For example, 12
    /// stored and an amount of 5 leaves 7.
    /// </summary>
    public void UseCoin(int amount)
    {
        int coinAmount = PlayerPrefs.GetInt("QuestCoinAmount", 0);
        PlayerPrefs.SetInt("QuestCoinAmount", coinAmount - amount);
        databaseManager.SaveSelfData();
        islandMapSubject.SetState(IslandMapSubject.State.QUEST_UPDATE);
    }

    public void AddQuest(QuestAbstract quest)
    {
        questList.Add(quest);
    }
    /// <summary>
    /// Matches by reference, so only this exact instance is dropped. The quest's PlayerPrefs keys
    /// are not deleted here.
    /// </summary>
    public void RemoveQuest(QuestAbstract quest)
    {
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i] == quest)
            {
                questList.Remove(questList[i]);
            }
        }
    }
    public List<QuestAbstract> GetQuestList()
    {
        return questList;
    }

    /// <summary>
    /// Called after server data has replaced local progress. A hunter or reach-level quest is
    /// rebased when it has made no progress (current equals starting) and its target is already at
    /// or below the cleared-level count. Example: 12 cleared levels and an untouched reach-level
    /// quest 5→6; since 6 &lt;= 12, it becomes 12→13.
    /// </summary>
    public void CheckQuestsAfterLoadDataFromServer()
    {
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i] is QuestBitTheHunter)
            {
                if (questList[i].GetTargetAmount() <= player.GetScoreList().Count &&
                   questList[i].GetCurrentAmount() == questList[i].GetStartingAmount())
                {
                    // -1 marks "no hunter level found".
                    LevelNumber hunterLevelNumber = (LevelNumber)(-1);
                    List<Island> islands = player.GetIslands();
                    int endingLevel = islands[islands.Count - 1].EndingLevel;
                    // Checks level numbers count+1 through endingLevel-1. For example, with 10
                    // cleared and a last island ending at 20, it checks levels 11..19.
                    for (int j = player.GetScoreList().Count; j < endingLevel - 1; j++)
                    {
                        if (player.IsHunterLevel((LevelNumber)(j + 1)))
                        {
                            hunterLevelNumber = (LevelNumber)(j + 1);
                            break;
                        }
                    }
                    // Any level found by the scan is at least count+1, so it is positive and
                    // passes this test.
                    if ((int)hunterLevelNumber > 0)
                    {
                        ((QuestBitTheHunter)questList[i]).UpdateQuestDueToDataLoadFromServer((LevelNumber)player.GetScoreList().Count,
                                                                                             hunterLevelNumber);
                    }
                    else
                    {
                        // Only the stored keys go; the quest object stays in questList.
                        questList[i].DeletePlayerPrefs();
                    }
                }
            }
            else if (questList[i] is QuestReachLevel)
            {
                // Same rebasing rule as the hunter branch, but the new target is simply the next
                // level.
                if (questList[i].GetTargetAmount() <= player.GetScoreList().Count &&
                   questList[i].GetCurrentAmount() == questList[i].GetStartingAmount())
                {
                    ((QuestReachLevel)questList[i]).UpdateQuestDueToDataLoadFromServer((LevelNumber)player.GetScoreList().Count,
                                                                                       (LevelNumber)(player.GetScoreList().Count + 1));
                }
            }
        }
    }

    public void LoadQuests()
    {
        string questIndexesString = PlayerPrefs.GetString("QuestIndexes", string.Empty);
        // An empty index list means nothing was saved, so the code falls through to the seeding
        // branch.
        if (questIndexesString != string.Empty)
        {
            string[] questIndexes = questIndexesString.Split(new char[] { ',' });
            for (int i = 0; i < questIndexes.Length; i++)
            {
                // Each entry must be an integer; int.Parse throws on anything else.
                int index = int.Parse(questIndexes[i]);
                // A missing type key reads as 0. Types that are not handled in the switch below
                // are skipped silently.
                QuestAbstract.QuestTypes type = (QuestAbstract.QuestTypes)PlayerPrefs.GetInt("QuestType" + index.ToString(),
                                                                                             0);
                switch (type)
                {
                    case QuestAbstract.QuestTypes.COLLECT_ELEMENTS:
                        QuestCollectElement questCollectElement = new QuestCollectElement();
                        // The index must be set before loading, because every key read is suffixed
                        // with it.
                        questCollectElement.SetQuestIndex(index);
                        questCollectElement.LoadFromPlayerPrefs();
                        AddQuest(questCollectElement);
                        break;
                    case QuestAbstract.QuestTypes.PASS_LEVEL:
                        QuestReachLevel questReachLevel = new QuestReachLevel();
                        questReachLevel.SetQuestIndex(index);
                        questReachLevel.LoadFromPlayerPrefs();
                        AddQuest(questReachLevel);
                        break;
                    case QuestAbstract.QuestTypes.BIT_HUNTER:
                        QuestBitTheHunter questBitTheHunter = new QuestBitTheHunter();
                        questBitTheHunter.SetQuestIndex(index);
                        questBitTheHunter.LoadFromPlayerPrefs();
                        AddQuest(questBitTheHunter);
                        break;
                    case QuestAbstract.QuestTypes.PASS_HARD_LEVEL:
                        QuestBeatHardLevel questBeatHardLevel = new QuestBeatHardLevel();
                        questBeatHardLevel.SetQuestIndex(index);
                        questBeatHardLevel.LoadFromPlayerPrefs();
                        AddQuest(questBeatHardLevel);
                        break;
                    case QuestAbstract.QuestTypes.USE_BOOSTER:
                        QuestUseBooster questUseBooster = new QuestUseBooster();
                        questUseBooster.SetQuestIndex(index);
                        questUseBooster.LoadFromPlayerPrefs();
                        AddQuest(questUseBooster);
                        break;
                    case QuestAbstract.QuestTypes.FIND_COIN_POT:
                        QuestFindCoinPot questFindCoinPot = new QuestFindCoinPot();
                        questFindCoinPot.SetQuestIndex(index);
                        questFindCoinPot.LoadFromPlayerPrefs();
                        AddQuest(questFindCoinPot);
                        break;
                }
            }
        }
        else if (HadNoQuestsBefore())
        {
            AddSpecificQuest(QuestAbstract.QuestTypes.BIT_HUNTER);
            // The coin-pot quest is offered only while the cleared-level count is below
            // COIN_POT_LEVEL.
            if (player.GetScoreList().Count < ViewConstant.COIN_POT_LEVEL)
            {
                AddSpecificQuest(QuestAbstract.QuestTypes.FIND_COIN_POT);
            }
            AddSpecificQuest(QuestAbstract.QuestTypes.PASS_LEVEL);
            AddSpecificQuest(QuestAbstract.QuestTypes.COLLECT_ELEMENTS);
        }
    }

    /// <summary>
    /// Returns PASS_LEVEL whenever a level past the cleared count exists and no reach-level quest
    /// is active. Otherwise it picks uniformly from COLLECT_ELEMENTS, plus BIT_HUNTER when a hunter
    /// level remains and none is active, plus USE_BOOSTER when none is active.
    /// </summary>
    private QuestAbstract.QuestTypes PickQuestType(bool hasReachLevelQuestAlready,
                                                     bool hasBitTheHunterQuestAlready,
                                                     bool hasBeatHardLevelQuestAlready,
                                                     bool hasBoosterUseQuestAlready)
    {
        List<Island> islands = player.GetIslands();
        int endingLevel = islands[islands.Count - 1].EndingLevel;
        // Example: 30 cleared and the last island ending at 30 gives 31 > 30, so the random branch
        // is taken.
        if (player.GetScoreList().Count + 1 <= endingLevel &&
            !hasReachLevelQuestAlready)
        {
            return QuestAbstract.QuestTypes.PASS_LEVEL;
        }
        else
        {
            availableTypesQuestList.Clear();
            availableTypesQuestList.Add(QuestAbstract.QuestTypes.COLLECT_ELEMENTS);
            bool hasHunterLevel = false;
            for (int i = player.GetScoreList().Count; i < endingLevel - 1; i++)
            {
                if (player.IsHunterLevel((LevelNumber)(i + 1)))
                {
                    hasHunterLevel = true;
                    break;
                }
            }
            if (!hasBitTheHunterQuestAlready &&
                hasHunterLevel)
            {
                availableTypesQuestList.Add(QuestAbstract.QuestTypes.BIT_HUNTER);
            }
            if (!hasBoosterUseQuestAlready)
            {
                availableTypesQuestList.Add(QuestAbstract.QuestTypes.USE_BOOSTER);
            }
            // The integer Range excludes its upper bound, and the list always holds
            // COLLECT_ELEMENTS, so the index is always valid.
            int random = UnityEngine.Random.Range(0, availableTypesQuestList.Count);
            return availableTypesQuestList[random];
        }
    }

    private bool HadNoQuestsBefore()
    {
        // "QuestIndex" is the counter that Init methods increment when they allocate a quest.
        return PlayerPrefs.GetInt("QuestIndex", 0) == 0;
    }

    public void AddRandomQuest()
    {
        bool hasReachLevelQuestAlready = false;
        bool hasBitTheHunterQuestAlready = false;
        bool hasBeatHardLevelQuestAlready = false;
        bool hasBoosterUseQuestAlready = false;
        // Collects which quest kinds already exist so that PickQuestType can avoid duplicates.
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i] is QuestBitTheHunter)
            {
                hasBitTheHunterQuestAlready = true;
            }
            else if (questList[i] is QuestReachLevel)
            {
                hasReachLevelQuestAlready = true;
            }
            else if (questList[i] is QuestBeatHardLevel)
            {
                hasBeatHardLevelQuestAlready = true;
            }
            else if (questList[i] is QuestUseBooster)
            {
                hasBoosterUseQuestAlready = true;
            }
        }
        AddSpecificQuest(PickQuestType(hasReachLevelQuestAlready,
                                         hasBitTheHunterQuestAlready,
                                         hasBeatHardLevelQuestAlready,
                                         hasBoosterUseQuestAlready));
    }

    private void AddSpecificQuest(QuestAbstract.QuestTypes questType)
    {
        switch (questType)
        {
            case QuestAbstract.QuestTypes.COLLECT_ELEMENTS:
                QuestCollectElement questCollectElement = new QuestCollectElement();
                // Random.Range(0, 6) yields 0..5, so the color is 1..6.
                int color = 1 + Random.Range(0, 6);
                ElementDescriptor elementDescriptor = new ElementDescriptor(ElementType.SIMPLE, color, 0);
                int forceIterateExit = 0;
                // Steps the color through 1..6 with wraparound (6→1, 3→4) until it is unused. The
                // loop gives up after 6 steps, so if all six colors are taken a duplicate is
                // accepted.
                while (HasThisElementTypeAlread(elementDescriptor))
                {
                    elementDescriptor.color = (elementDescriptor.color % 6) + 1;
                    forceIterateExit++;
                    if (forceIterateExit == 6)
                    {
                        break;
                    }
                }
                questCollectElement.Init(elementDescriptor, 1);
                AddQuest(questCollectElement);
                break;
            case QuestAbstract.QuestTypes.PASS_LEVEL:
                QuestReachLevel questReachLevel = new QuestReachLevel();
                // The starting level is never below LEVEL_QUESTS_UNLOCKS_AFTER. For example, with
                // 7 cleared and a constant of 5, the quest goes from 7 to 8.
                int startedLevel = Mathf.Max(ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER, player.GetScoreList().Count);
                questReachLevel.Init((LevelNumber)startedLevel,
                                     (LevelNumber)(startedLevel + 1), 1);
                AddQuest(questReachLevel);
                break;
            case QuestAbstract.QuestTypes.BIT_HUNTER:
                QuestBitTheHunter questBitTheHunter = new QuestBitTheHunter();
                LevelNumber hunterLevelNumber = (LevelNumber)(-1);
                List<Island> islands = player.GetIslands();
                int endingLevel = islands[islands.Count - 1].EndingLevel;
                // Same scan as in CheckQuestsAfterLoadDataFromServer: the first hunter level above
                // the cleared count.
                for (int i = player.GetScoreList().Count; i < endingLevel - 1; i++)
                {
                    if (player.IsHunterLevel((LevelNumber)(i + 1)))
                    {
                        hunterLevelNumber = (LevelNumber)(i + 1);
                        break;
                    }
                }
                // If no hunter level exists, no quest is created and nothing is written to
                // PlayerPrefs.
                if ((int)hunterLevelNumber >= 0)
                {
                    questBitTheHunter.Init((LevelNumber)player.GetScoreList().Count,
                                           hunterLevelNumber,
                                           3);
                    AddQuest(questBitTheHunter);
                }
                break;
            case QuestAbstract.QuestTypes.PASS_HARD_LEVEL:
                QuestBeatHardLevel questBeatHardLevel = new QuestBeatHardLevel();
                LevelNumber hardLevelNumber = (LevelNumber)(-1);
                // Walks the cleared levels from the highest number down and takes the first with
                // difficulty 1.
                for (int i = player.GetScoreList().Count - 1; i >= 0; i--)
                {
                    if (player.GetLevelDifficulty((LevelNumber)(i + 1)) == 1)
                    {
                        hardLevelNumber = (LevelNumber)(i + 1);
                        break;
                    }
                }
                if ((int)hardLevelNumber > 0)
                {
                    questBeatHardLevel.Init(hardLevelNumber, 1);
                    AddQuest(questBeatHardLevel);
                }
                break;
            case QuestAbstract.QuestTypes.USE_BOOSTER:
                QuestUseBooster questUseBooster = new QuestUseBooster();
                List<BoosterType> boosterTypes = new List<BoosterType>
                {
                    BoosterType.STRIPE_HORIZONTAL,
                    BoosterType.STRIPE_VERTICAL,
                    BoosterType.SQUARE,
                    BoosterType.DIAGONALS,
                    BoosterType.SUPER_COLOR
                };
                // Picks a random starting booster, then steps forward with wraparound past any
                // booster already used by a quest.
                int random = UnityEngine.Random.Range(0, boosterTypes.Count);
                BoosterType boosterType = boosterTypes[random];
                int forceExit = 0;
                while (HasThisBoosterTypeAlread(boosterType))
                {
                    random = (random + 1) % boosterTypes.Count;
                    boosterType = boosterTypes[random];
                    forceExit++;
                    // The list holds 5 boosters and the loop stops after 6 steps. If every booster
                    // is taken, it ends on a duplicate.
                    if (forceExit == 6)
                    {
                        break;
                    }
                }
                questUseBooster.Init(boosterType, 1);
                AddQuest(questUseBooster);
                break;
            case QuestAbstract.QuestTypes.FIND_COIN_POT:
                QuestFindCoinPot questFindCoinPot = new QuestFindCoinPot();
                // The quest runs from the cleared count (at least LEVEL_QUESTS_UNLOCKS_AFTER) to
                // the fixed COIN_POT_LEVEL.
                int currentLevel = Mathf.Max(ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER, player.GetScoreList().Count);
                questFindCoinPot.Init((LevelNumber)currentLevel,
                                      (LevelNumber)ViewConstant.COIN_POT_LEVEL, 2);
                AddQuest(questFindCoinPot);
                break;
        }
    }

    /// <summary>
    /// Returns true as soon as any collect quest's descriptor compares equal with ==.
    /// </summary>
    private bool HasThisElementTypeAlread(ElementDescriptor elementDescriptor)
    {
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i] is QuestCollectElement)
            {
                ElementDescriptor descriptor = ((QuestCollectElement)questList[i]).GetElementDescriptor();
                if (elementDescriptor == descriptor)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void CheckCollectElement(ElementDescriptor elementDescriptor)
    {
        // Collect progress is ignored until the cleared-level count reaches
        // LEVEL_QUESTS_UNLOCKS_AFTER. UpdatePlayerLevel and HasBeatLevel have no such gate.
        if (player.GetScoreList().Count < ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER)
        {
            return;
        }
        for (int i = 0; i < questList.Count; i++)
        {
            QuestAbstract questAbstract = questList[i];
            if (questAbstract is QuestCollectElement)
            {
                ((QuestCollectElement)questAbstract).UpdateCollectElement(elementDescriptor);
            }
        }
    }

    public void UpdatePlayerLevel(LevelNumber levelNumber)
    {
        for (int i = 0; i < questList.Count; i++)
        {
            QuestAbstract questAbstract = questList[i];
            if (questAbstract is QuestReachLevel)
            {
                ((QuestReachLevel)questAbstract).UpdateLevel(levelNumber);
            }
            else if (questAbstract is QuestFindCoinPot)
            {
                ((QuestFindCoinPot)questAbstract).UpdateLevel(levelNumber);
            }
        }
    }
    
    public void HasBeatLevel(LevelNumber levelNumber)
    {
        for (int i = 0; i < questList.Count; i++)
        {
            QuestAbstract questAbstract = questList[i];
            if (questAbstract is QuestBeatHardLevel)
            {
                ((QuestBeatHardLevel)questAbstract).HasBeatLevel(levelNumber);
            }
        }
    }

    /// <summary>
    /// Counts the quests whose IsReadyToBeCollected is true.
    /// </summary>
    public int GetReadyForCollectQuestAmount()
    {
        int result = 0;
        for (int i = 0; i < questList.Count; i++)
        {
            QuestAbstract questAbstract = questList[i];
            if (questAbstract.IsReadyToBeCollected())
            {
                result++;
            }
        }
        return result;
    }

    private bool HasThisBoosterTypeAlread(BoosterType boosterType)
    {
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i] is QuestUseBooster)
            {
                BoosterType boosterTypeOfAQuest = ((QuestUseBooster)questList[i]).GetBoosterType();
                if (boosterTypeOfAQuest == boosterType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void UpdateBoosterUse(BoosterType boosterType)
    {
        // Same unlock gate as CheckCollectElement.
        if (player.GetScoreList().Count < ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER)
        {
            return;
        }

        for (int i = 0; i < questList.Count; i++)
        {
            QuestAbstract questAbstract = questList[i];
            if (questAbstract is QuestUseBooster)
            {
                ((QuestUseBooster)questAbstract).UpdateUsedBooster(boosterType);
            }
        }
    }
}
