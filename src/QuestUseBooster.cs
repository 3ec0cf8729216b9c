/*
 * Quest counting how often one particular booster type is used, persisted in PlayerPrefs under
 * keys suffixed with questIndex. Init picks a random required count, allocates a fresh index from
 * the "QuestIndex" counter and writes all keys. UpdateUsedBooster counts only matches of the
 * stored type and saves each increment.
 */
using UnityEngine;

public class QuestUseBooster : QuestAbstract
{
    protected BoosterType boosterType;
    protected int requiredAmount;
    private int currentAmount;
    /// <summary>
    /// Candidate required counts; one is drawn at random.
    /// </summary>
    private int[] availableValue = new int[] { 30, 32, 35, 38, 40 };

    public QuestUseBooster()
    {
        
    }

    public void Init(BoosterType boosterType, int rewardAmount)
    {
        // The integer Range(0, 5) yields 0..4, covering all five entries.
        int random = Random.Range(0, 5);
        int amount = availableValue[random];
        this.boosterType = boosterType;
        this.requiredAmount = amount;
        this.rewardAmount = rewardAmount;

        this.addedTime = System.DateTime.Now;

        this.questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", this.questIndex);

        this.questType = QuestTypes.USE_BOOSTER;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(),
                           (int)this.questType);
        // Stored by enum name so LoadFromPlayerPrefs can restore it with Enum.Parse.
        PlayerPrefs.SetString("QuestBoosterType" + questIndex.ToString(),
                              boosterType.ToString());
        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(),
                           this.rewardAmount);
        // currentAmount is still its default 0 at this point.
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(),
                           this.currentAmount);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(),
                           this.requiredAmount);
        AddToQuestIndex();
    }

    public BoosterType GetBoosterType()
    {
        return boosterType;
    }

    public override int GetTargetAmount()
    {
        return requiredAmount;
    }

    public override int GetCurrentAmount()
    {
        return currentAmount;
    }

    public void IncreaseAmount(int amount = 1)
    {
        currentAmount += amount;
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(),
                           currentAmount);
    }

    public void UpdateUsedBooster(BoosterType boosterType)
    {
        // Uses of other booster types are ignored.
        if (this.boosterType.Equals(boosterType))
        {
            IncreaseAmount();
        }
    }

    public void LoadFromPlayerPrefs()
    {
        string boosterType = PlayerPrefs.GetString("QuestBoosterType" + questIndex.ToString(), string.Empty);
        this.boosterType = (BoosterType)System.Enum.Parse(typeof(BoosterType), boosterType);
        this.rewardAmount = PlayerPrefs.GetInt("QuestRewardAmount" + questIndex.ToString(), 10);
        // A missing current-amount key reads as 1.
        this.currentAmount = PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), 1);

        // The random draw serves only as the fallback when no target was saved, but it is taken on
        // every load.
        int random = Random.Range(0, 5);
        int amount = availableValue[random];
        this.requiredAmount = PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), amount);
    }

    public override void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteKey("QuestBoosterType" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestType" + questIndex);
        PlayerPrefs.DeleteKey("QuestRewardAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestCurrentAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestTargetAmount" + questIndex.ToString());
        base.DeletePlayerPrefs();
    }
}
