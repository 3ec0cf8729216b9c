/*
 * Quest that counts collected elements of one descriptor (type and colour) towards a randomly
 * chosen target. Init draws the target from availableValue, takes the next quest index and writes
 * element type, colour, reward, current and target amounts under index-suffixed keys;
 * UpdateCollectElement and IncreaseAmount bump and persist the count, and LoadFromPlayerPrefs
 * rebuilds the quest from those keys after SetQuestIndex.
 */
using System;
using UnityEngine;

public class QuestCollectElement : QuestAbstract 
{
    protected ElementDescriptor elementDescriptor;
    protected int requiredAmount;
    private int currentAmount;

    /// <summary>
    /// Candidate target amounts; Init and LoadFromPlayerPrefs pick one with Random.Range.
    /// </summary>
    private int[] availableValue = new []{300, 320, 350, 380, 400};

    public void Init(ElementDescriptor elementDescriptor, int rewardAmount)
    {
        int idx = UnityEngine.Random.Range(0, 4);
        int amount = availableValue[idx];
        
        this.elementDescriptor = elementDescriptor;
        this.requiredAmount = amount;
        this.rewardAmount = rewardAmount;
        this.addedTime = DateTime.Now;

        questIndex = PlayerPrefs.GetInt("QuestIndex", 0) + 1;
        PlayerPrefs.SetInt("QuestIndex", questIndex);

        questType = QuestTypes.COLLECT_ELEMENTS;
        PlayerPrefs.SetInt("QuestType" + questIndex.ToString(), (int)questType);

        // The type is stored as its enum name and read back with Enum.Parse; the colour is stored
        // as an int.
        PlayerPrefs.SetString("QuestElementType" + questIndex.ToString(), elementDescriptor.type.ToString());
        PlayerPrefs.SetInt("QuestElementColor" + questIndex.ToString(), elementDescriptor.color);
        PlayerPrefs.SetInt("QuestRewardAmount" + questIndex.ToString(), rewardAmount);
        

        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), currentAmount);
        PlayerPrefs.SetInt("QuestTargetAmount" + questIndex.ToString(), requiredAmount);
        
        AddToQuestIndex();
    }
    
    public ElementDescriptor GetElementDescriptor()
    {
        return elementDescriptor;
    }
    
    public override int GetTargetAmount()
    {
        return requiredAmount;
    }
    
    public override int GetCurrentAmount()
    {
        return currentAmount;
    }

    /// <summary>
    /// Each call writes the new total straight to PlayerPrefs, so progress survives a restart.
    /// </summary>
    public void IncreaseAmount(int amount=1)
    {
        this.currentAmount += amount;
        PlayerPrefs.SetInt("QuestCurrentAmount" + questIndex.ToString(), currentAmount);
    }

    public void UpdateCollectElement(ElementDescriptor elementDescriptor)
    {
        // Only elements whose descriptor Equals this quest's one count, one per call.
        if (this.elementDescriptor.Equals(elementDescriptor))
        {
            IncreaseAmount();
        }
    }
    
    public void LoadFromPlayerPrefs ()
    {
        string elementTypeString = PlayerPrefs.GetString("QuestElementType" + questIndex.ToString(), ElementType.SIMPLE.ToString());
        // Enum.Parse throws if the saved name is not an ElementType member.
        ElementType elementType = (ElementType) Enum.Parse(typeof(ElementType), elementTypeString);
        int elementColor = PlayerPrefs.GetInt("QuestElementColor" + questIndex.ToString(), (int)ElementColor.BLUE);
        this.elementDescriptor = new ElementDescriptor(elementType, elementColor);

        this.rewardAmount               = PlayerPrefs.GetInt("QuestRewardAmount" + questIndex.ToString(), 10);

        // A missing current amount defaults to 1; a fresh random target is drawn on every load but
        // used only when no target was saved.
        this.currentAmount               = PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), 1);
        int idx = UnityEngine.Random.Range(0, 4);
        int amount = availableValue[idx];
        this.requiredAmount               = PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), amount);
    }
    
    public override void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteKey("QuestElementType" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestElementColor" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestType" + questIndex);
        PlayerPrefs.DeleteKey("QuestRewardAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestCurrentAmount" + questIndex.ToString());
        PlayerPrefs.DeleteKey("QuestTargetAmount" + questIndex.ToString());
        base.DeletePlayerPrefs();
    }
    
}
