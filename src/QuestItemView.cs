/*
 * Shows one quest entry in the quests panel: an icon chosen by quest type, a description, a reward
 * count and, for counted quests, a progress meter and bar. QuestsView.LoadQuests fills it through
 * the setters. Progress is read back from PlayerPrefs under keys that end in the quest index, so
 * the index must be set before any progress call. Go slides the panel out through the shared
 * QuestsView reference and then runs the go-to-level command. Collect hands the item back to
 * QuestsView, which animates it away and destroys it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using TMPro;
public class QuestItemView : View
{
    /// <summary>
    /// One panel shared by every item. QuestsView.Awake assigns it, so OnGo and OnCollect fail if
    /// they run before that.
    /// </summary>
    public      static QuestsView   TheQuestsView;

    public      Sprite  sprHunter;
    public      Sprite  sprPassLevel;
    public      Sprite  sprCollectElement;
    public      Sprite  sprPassHardLevel;
    public      Sprite  sprFindCoinPot;
    public      Sprite[] sprSimpleElements;
    /// <summary>
    /// Indexed by SetQuestType in this order: horizontal stripe, vertical stripe, diagonals,
    /// square, super color (0 to 4).
    /// </summary>
    public      Sprite[] sprBoosters;
    public      Image   imgQuestIcon;
    public      Image   imgQuestIconAux;
    public      TextMeshProUGUI txtDescription;
    public      TextMeshProUGUI txtRewardAmount;
    public      GameObject  gProgress;
    public      GameObject  gFill;
    public      TextMeshProUGUI txtMeter;

    public      GameObject  gButtonGo;
    public      GameObject  gButtonCollect;
    public      GameObject  gCheckMark;
    public      GameObject  gCoinIcon;
    public      TextMeshProUGUI txtCoinAmount;

    private     int         questIndex;
    private     int         startingAmount;
    private     int         currentAmount;
    private     int         targetAmount;
    private     int         rewardAmount;
    private     QuestAbstract.QuestTypes questType;
    private     ElementDescriptor   elementDescriptor;
    private     BoosterType boosterType;
    /// <summary>
    /// Set on the first Collect tap and never cleared, because the item is destroyed once
    /// collection finishes.
    /// </summary>
    private     bool        isBeingCollected;

    [Inject]
    public GoToHighestLevelCommand goToHighestLevelCommand { get; set; }
    public void SetStartingScale( float f )
    {
        transform.localScale    = Vector3.one * f;
    }
    public int              GetQuestIndex()
    {
        return questIndex;          
    }
    public void             SetQuestIndex( int questIndex )
    {
        this.questIndex     = questIndex;          
    }
    public void             SetStartingAmount( int startingAmount )
    {
        this.startingAmount = startingAmount;
    }
    public void             SetTargetAmount( int targetAmount )
    {
        this.targetAmount   = targetAmount;
    }
    public void             SetRewardAmount(int rewardAmount)
    {
        this.rewardAmount = rewardAmount;
        // Shown with an "x " prefix, so a reward of 5 reads "x 5".
        txtRewardAmount.text = "x " + this.rewardAmount;
    }
    /// <summary>
    /// Reads elementDescriptor and boosterType, so SetElementDescriptor or SetBoosterType must be
    /// called before this for those two quest types.
    /// </summary>
    public void SetQuestType( QuestAbstract.QuestTypes questType )
    {
        this.questType = questType;
        if( questType == QuestAbstract.QuestTypes.BIT_HUNTER )
        {
            imgQuestIcon.sprite = sprHunter;
            imgQuestIconAux.gameObject.SetActive(false);
        }
        else if( questType == QuestAbstract.QuestTypes.PASS_LEVEL )
        {
            imgQuestIcon.sprite = sprPassLevel;
            imgQuestIconAux.gameObject.SetActive(false);
        }
        else if (questType == QuestAbstract.QuestTypes.PASS_HARD_LEVEL)
        {
            imgQuestIcon.sprite = sprPassHardLevel;
            imgQuestIconAux.gameObject.SetActive(false);
        }
        else if (questType == QuestAbstract.QuestTypes.COLLECT_ELEMENTS)
        {
            imgQuestIcon.sprite = sprCollectElement;
            imgQuestIconAux.gameObject.SetActive(true);
            // Element colors count from 1, so color 1 picks sprite index 0.
            imgQuestIconAux.sprite = sprSimpleElements[elementDescriptor.color - 1];
        }
        else if (questType == QuestAbstract.QuestTypes.USE_BOOSTER)
        {
            // Booster quests reuse the collect icon and show the booster in the auxiliary image. A
            // booster type outside these five leaves that image visible with whatever sprite it
            // already had.
            imgQuestIcon.sprite = sprCollectElement;
            imgQuestIconAux.gameObject.SetActive(true);
            if (boosterType == BoosterType.STRIPE_HORIZONTAL)
            {
                imgQuestIconAux.sprite = sprBoosters[0];
            }
            else if (boosterType == BoosterType.STRIPE_VERTICAL)
            {
                imgQuestIconAux.sprite = sprBoosters[1];
            }
            else if (boosterType == BoosterType.DIAGONALS)
            {
                imgQuestIconAux.sprite = sprBoosters[2];
            }
            else if (boosterType == BoosterType.SQUARE)
            {
                imgQuestIconAux.sprite = sprBoosters[3];
            }
            else if (boosterType == BoosterType.SUPER_COLOR)
            {
                imgQuestIconAux.sprite = sprBoosters[4];
            }
        }
        else if (questType == QuestAbstract.QuestTypes.FIND_COIN_POT)
        {
            imgQuestIcon.sprite = sprFindCoinPot;
            imgQuestIconAux.gameObject.SetActive(false);
        }
    }
    public void SetElementDescriptor( ElementDescriptor   elementDescriptor )
    {
        this.elementDescriptor   = elementDescriptor;
    }
    public void SetBoosterType( BoosterType boosterType )
    {
        this.boosterType   = boosterType;
    }
    public void UpdateUI()
    {
        // Counted quests keep the meter and bar visible. Single-goal quests hide them in the other
        // branch.
        if (questType == QuestAbstract.QuestTypes.COLLECT_ELEMENTS || questType == QuestAbstract.QuestTypes.USE_BOOSTER )
        {
        }
        else if (
            questType == QuestAbstract.QuestTypes.PASS_LEVEL || 
            questType == QuestAbstract.QuestTypes.BIT_HUNTER ||
            questType == QuestAbstract.QuestTypes.PASS_HARD_LEVEL ||
            questType == QuestAbstract.QuestTypes.FIND_COIN_POT)
        {
            gProgress.SetActive(false);
            // Keeps x but moves the text to y 20 (and z 0) to fill the space left by the hidden
            // bar.
            txtDescription.transform.localPosition = new Vector3(txtDescription.transform.localPosition.x, 20);
        }
    }
    public void UpdateProgress()
    {
        // Overwrites the target given to SetTargetAmount with the saved value.
        LoadFromPlayerPrefs();

        // Clamps so the meter never reads past its goal, for example 12/10 becomes 10/10.
        if( currentAmount > targetAmount )
        {
            currentAmount   = targetAmount;
        }

        txtMeter.text   = currentAmount.ToString() + "/" + targetAmount.ToString();
        // Bar width is the fraction of progress made since the start, scaled to 744 units. With
        // start 0, current 3 and target 10 it is 0.3 × 744 = 223.2.
        gFill.GetComponent<RectTransform>().sizeDelta = new Vector2((float)(currentAmount - startingAmount) / (targetAmount - startingAmount) * 744, gFill.GetComponent<RectTransform>().sizeDelta.y);
        // There is no reverse branch, so once Collect and the check mark are shown they stay on
        // this instance.
        if (currentAmount >= targetAmount)
        {
            gButtonGo.SetActive(false);
            gButtonCollect.SetActive(true);
            gCheckMark.SetActive(true);
        }
    }
    public void LoadFromPlayerPrefs()
    {
        // Keys carry the quest index (index 2 reads "QuestCurrentAmount2"). A missing key gives 1
        // for both values, which shows as 1/1 and counts as complete.
        currentAmount   = PlayerPrefs.GetInt("QuestCurrentAmount" + questIndex.ToString(), 1);
        targetAmount    = PlayerPrefs.GetInt("QuestTargetAmount" + questIndex.ToString(), 1);
    }
    public void SetDescription(string str )
    {
        txtDescription.text =   str;
    }
    public void OnGo()
    {
        // The go-to-level command runs only after the slide-out finishes. QuestsView.SlideOut
        // drops this callback while the tutorial is active.
        StartCoroutine( TheQuestsView.SlideOut( delegate {
            goToHighestLevelCommand.Execute();
        } ));
    }
    public void OnCollect()
    {
        // Ignores repeat taps so a second coin animation and completion cannot start for the same
        // quest.
        if( isBeingCollected )
        {
            return ;
        }
        
        isBeingCollected    =   true;
        TheQuestsView.CollectQuest( this );
    }
}
