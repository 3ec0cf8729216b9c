/*
 * Drives the sliding quests panel on the island map. It builds one QuestItemView per quest from
 * QuestManager, refreshes their progress and the coin counter, animates collection of finished
 * quests, and adds new quests on a four-hour timer until there are three. Observer notifications
 * trigger the work: IslandMapSubject states rebuild the list, refresh progress and coins, or tick
 * the timer, and TutorialSubject's QUEST state starts the quest tutorial. Opening and closing pan
 * the map camera sideways. The state is BUSY during each pan, so clicks and cancels that arrive
 * meanwhile are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using DG.Tweening;

using strange.extensions.mediation.impl;

using TMPro;

using UnityEngine;

public class QuestsView : PopupView, ObserverInterface
{
    public      MapCamera   mapCamera;
    public      GameObject  prefabQuest;
    public      TextMeshProUGUI txtCoinAmount;
    public      GameObject  gContent;
    public      Spine.Unity.SkeletonGraphic  sgChest;
    public      GameObject gNextQuestPanel;
    public      TextMeshProUGUI txtNextQuestPanel;

    public      GameObject  gCoinIcon;
    public      GameObject  gParent;
    public      GameObject gQuestButton;

    public      GameObject gSettingsView;
    /// <summary>
    /// Static, so it outlives this instance. ShowQuestTutorial sets it, SlideIn reads it to place
    /// the tutorial shroud, and SlideOut clears it.
    /// </summary>
    public      static bool isTutorial = false;

    protected   List<QuestItemView> questItemViewList;
    private     int         coinAmount;
    
    private     TutorialShroudQuestIcon tutorialShroudQuestIcon;

    [Inject]
    public QuestManager questManager { get; set; }
    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }
    [Inject]
    public TutorialSubject tutorialSubject { get; set; }
    [Inject]
    public PopupCommand popupCommand { get; set; }
    [Inject]
    public QuestCompleteCommand questCompleteCommand { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Starts CLOSED so the first quest-button click opens the panel.
        state                   = State.CLOSED;
        // Gives every QuestItemView a way back to this panel for Go and Collect.
        QuestItemView.TheQuestsView                = this;
    }
    protected override void Start()
    {
        base.Start();
        islandMapSubject.Attach( this );
        tutorialSubject.Attach( this );
        // The list only exists after Start, so LoadQuests and UpdateQuests depend on Start having
        // run.
        questItemViewList       = new List<QuestItemView>();
        // Scales the panel so its height matches the map canvas height. For example, a 1920 canvas
        // and a 1600 panel give a scale of 1.2.
        transform.localScale    = Vector3.one * ( mapCamera.canvas.GetComponent<RectTransform>().rect.height / GetComponent<RectTransform>().rect.height );
        gParent.SetActive( false );
    }
    protected override void OnDestroy()
    {
        islandMapSubject.Detach( this );
        tutorialSubject.Detach( this );
        base.OnDestroy();
    }
    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if( theChangedSubject == tutorialSubject )
        {
            if( tutorialSubject.GetState() == TutorialSubject.State.QUEST )
            {
                ShowQuestTutorial();
            }
        }
        else if( theChangedSubject == islandMapSubject )
        {
            if( islandMapSubject.GetState() == IslandMapSubject.State.QUEST_LOADED )
            {
                LoadQuests();
            }
            else if( islandMapSubject.GetState() == IslandMapSubject.State.QUEST_UPDATE )
            {
                UpdateCoinAmount();
                UpdateQuests();
            }
            else if ( islandMapSubject.GetState() == IslandMapSubject.State.TIME_CHANGE )
            {
                OnTimeUpdated();
            }
        }
    }
    public void                 LoadQuests()
    {
        // Rebuilds from scratch: old item objects are destroyed before new ones are created from
        // the manager's list.
        if( questItemViewList.Count > 0 )
        {
            for( int i = 0; i < questItemViewList.Count; i++ )
            {
                Destroy( questItemViewList[i].gameObject );
            }
            questItemViewList.Clear();
        }

        List<QuestAbstract>     quests                  = questManager.GetQuestList();
        for( int i = 0; i < quests.Count; i++ )
        {
            QuestItemView questItemView                   = Instantiate( prefabQuest, gContent.transform ).GetComponent<QuestItemView>();
            // Instantiate appends the item as the last child. Moving it back one slot keeps the
            // child that was previously last at the end.
            questItemView.transform.SetSiblingIndex( questItemView.transform.GetSiblingIndex() - 1);
            questItemView.SetStartingScale( 0.85f );
            // The index must come first, because LoadFromPlayerPrefs and UpdateProgress build
            // their PlayerPrefs keys from it.
            questItemView.SetQuestIndex( quests[i].GetQuestIndex() );
            questItemView.SetStartingAmount( quests[i].GetStartingAmount() );
            questItemView.SetRewardAmount(quests[i].GetRewardAmount());
            questItemView.LoadFromPlayerPrefs();
            questItemView.UpdateProgress();

            if( quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.COLLECT_ELEMENTS )
            {
                // The cast relies on the saved type being COLLECT_ELEMENTS. The color number is
                // then turned into its ElementColor name for the text.
                int                 colorNum        = ((QuestCollectElement)quests[i]).GetElementDescriptor().color;
                string              strColor    = ((ElementColor)colorNum).ToString();
                questItemView.SetDescription( "Collect " + quests[i].GetTargetAmount() + " " + strColor + " Elements");
                // Set before SetQuestType, which reads the descriptor to pick the colored sprite.
                questItemView.SetElementDescriptor(((QuestCollectElement)quests[i]).GetElementDescriptor());
                questItemView.SetQuestType( QuestAbstract.QuestTypes.COLLECT_ELEMENTS );
            }
            else if( quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.PASS_LEVEL )
            {
                questItemView.SetDescription( "Pass Level " + quests[i].GetTargetAmount() );
                questItemView.SetQuestType( QuestAbstract.QuestTypes.PASS_LEVEL );
            } 
            else if( quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.BIT_HUNTER )
            {
                questItemView.SetDescription( "Beat Hunter\non Level " + quests[i].GetTargetAmount() );
                questItemView.SetQuestType( QuestAbstract.QuestTypes.BIT_HUNTER );
            }
            else if (quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.PASS_HARD_LEVEL)
            {
                questItemView.SetDescription("Beat Hard Level " + quests[i].GetTargetAmount());
                questItemView.SetQuestType(QuestAbstract.QuestTypes.PASS_HARD_LEVEL);
            }
            else if (quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.USE_BOOSTER)
            {
                // A booster type outside the five named ones leaves an empty name, so the text
                // reads "Use N " with nothing after it.
                string boosterName = string.Empty;
                BoosterType boosterType = ((QuestUseBooster)quests[i]).GetBoosterType();
                if (boosterType.Equals(BoosterType.STRIPE_HORIZONTAL))
                {
                    boosterName = "Horizontal Rockets";
                }
                else if (boosterType.Equals(BoosterType.STRIPE_VERTICAL))
                {
                    boosterName = "Vertical Rockets";
                }
                else if (boosterType.Equals(BoosterType.DIAGONALS))
                {
                    boosterName = "Cross Rockets";
                }
                else if (boosterType.Equals(BoosterType.SQUARE))
                {
                    boosterName = "Bombs";
                }
                else if (boosterType.Equals(BoosterType.SUPER_COLOR))
                {
                    boosterName = "Rainbows";
                }

                questItemView.SetDescription("Use " + quests[i].GetTargetAmount() + " "+ boosterName);
                // Set before SetQuestType, which reads the booster type to pick the auxiliary
                // sprite.
                questItemView.SetBoosterType( boosterType);
                questItemView.SetQuestType(QuestAbstract.QuestTypes.USE_BOOSTER);
            }
            else if (quests[i].GetSavedQuestType() == (int)QuestAbstract.QuestTypes.FIND_COIN_POT)
            {
                questItemView.SetDescription("Find The Magic Pot");
                questItemView.SetQuestType(QuestAbstract.QuestTypes.FIND_COIN_POT);
            }

            // Called after SetQuestType because its layout choice depends on the type.
            questItemView.UpdateUI();
            questItemViewList.Add(questItemView);
        }
    }
    public void                 UpdateQuests()
    {
        for( int i = 0; i < questItemViewList.Count; i++)
        {
            questItemViewList[i].UpdateProgress();
        }

        UpdateNextQuestPanel();
    }
    public void                 ShowQuestTutorial()
    {
        // The hint shroud is loaded from Resources and placed on the quest button. Opening the
        // panel destroys it.
        GameObject tutorial = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-quest-icon")), transform.parent) as GameObject;
        tutorial.transform.position = gQuestButton.transform.position;
        tutorialShroudQuestIcon = tutorial.GetComponent<TutorialShroudQuestIcon>();
        tutorialShroudQuestIcon.UpdateHintPositionToCameraPosition();
        // Points the arrow 3 world units below the quest button.
        tutorialShroudQuestIcon.arrow.SetOriginalPos(gQuestButton.transform.position + new Vector3(0, -3));

        // Makes the next SlideIn add the second-stage tutorial shroud.
        isTutorial = true;
        islandMapSubject.SetState(IslandMapSubject.State.UNBLOCK_INPUT);
    }
    /// <summary>
    /// Flies a copy of the item's coin icon to the panel's coin counter in two 0.3-second legs,
    /// then completes the quest and slides the item away. The work is chained through tween
    /// callbacks, so the completion command runs only after the coin lands.
    /// </summary>
    public void CollectQuest(QuestItemView questItemView)
    {
        float duration = 0.3f;
        GameObject gCoin = Instantiate(questItemView.gCoinIcon, transform);
        gCoin.transform.position = questItemView.gCoinIcon.transform.position;
        DOTween.Sequence()
            .Append(gCoin.transform.DOMoveX(gCoin.transform.position.x * 0.4f + gCoinIcon.transform.position.x * 0.6f, duration).SetEase(Ease.InSine))
            .Join(gCoin.transform.DOMoveY(gCoinIcon.transform.position.y + 1, duration).SetEase(Ease.OutSine))
            .Join(gCoin.transform.DOScale(1.5f, duration))
            .AppendCallback(delegate
            {
                DOTween.Sequence()
                    .Append(gCoin.transform.DOMoveX(gCoinIcon.transform.position.x, duration).SetEase(Ease.OutSine))
                    .Join(gCoin.transform.DOMoveY(gCoinIcon.transform.position.y, duration).SetEase(Ease.InSine))
                    .Join(gCoin.transform.DOScale(1.3f, duration))
                    .AppendCallback(delegate
                    {
                        Destroy(gCoin);
                        // Completion runs once the copy is destroyed, keyed by the item's quest
                        // index.
                        questCompleteCommand.Execute(questItemView.GetQuestIndex());

                        DOTween.Sequence()
                        .Append(gCoinIcon.transform.DOScale(1.1f, 0.1f))
                        .Append(gCoinIcon.transform.DOScale(1f, 0.1f));

                        DOTween.Sequence()
                                .Append(questItemView.transform.DOLocalMoveX(-450, duration * 1.4f))
                                .AppendCallback(delegate {
                                    questItemViewList.Remove(questItemView);
                                    Destroy(questItemView.gameObject);
                                    // A quest just left the list, so the next-quest panel may need
                                    // to reappear.
                                    UpdateNextQuestPanel();
                                });

                });
            });
    }
    public void                 UpdateCoinAmount()
    {
        // The old value is kept so the counter can count from what it showed before.
        int prevCoinAmount = coinAmount;
        coinAmount              = PlayerPrefs.GetInt("QuestCoinAmount", 0);
        StartCoroutine(AnimateCoinAmount(prevCoinAmount, coinAmount));

        SpineGraphicPlayerWithInterval sgChestSpinePlayerWithInterval = sgChest.GetComponent<SpineGraphicPlayerWithInterval>();
        // At 25 or more coins the chest plays the jiggle idle animation; below that, the plain
        // one.
        if (coinAmount >= 25)
        {
            sgChestSpinePlayerWithInterval.animationName = "Idle Jiggle";
        } else {
            sgChestSpinePlayerWithInterval.animationName = "Idle";
        }
    }
    /// <summary>
    /// Counts the displayed coins linearly from one value to another over 0.25 seconds, one step
    /// per frame, and ends exactly on the target. The do-while makes at least one text update even
    /// when both values are equal.
    /// </summary>
    IEnumerator                 AnimateCoinAmount(int fromAmount, int toAmount)
    {
        float   totalTime   = 0.25f;
        float   startedTime =   Time.time;
        float   currentAmount   = fromAmount;
        do
        {
            yield return new WaitForEndOfFrame();
            if( Time.time - startedTime >= totalTime )
            {
                currentAmount   = toAmount;
            }
            else
            {
                // Each frame adds the share of the difference for that frame's time. Going from 10
                // to 20 with a 0.05-second frame adds 2.
                currentAmount   +=   (toAmount - fromAmount) * Time.deltaTime / totalTime;
            }

            // Rounds because the running value is fractional between frames.
            txtCoinAmount.text  =   Mathf.RoundToInt( currentAmount ).ToString();
        } while( Time.time - startedTime < totalTime );
    }
    public void                 OnQuestButtonClicked()
    {
        // A BUSY state matches neither branch, so clicks during a slide do nothing.
        if( state == State.OPEN )
        {
            StartCoroutine( SlideOut() );
        }
        else if (state == State.CLOSED)
        {
            if (tutorialShroudQuestIcon != null)
            {
                Destroy(tutorialShroudQuestIcon.gameObject);
            }
            // Decides whether the next-quest panel shows before the panel slides in.
            UpdateNextQuestPanel();     
            StartCoroutine( SlideIn() );
            gShroud.SetActive(true);
        }
    }
    public IEnumerator          SlideIn()
    {
        // BUSY blocks clicks and cancel until the pan finishes and the state becomes OPEN.
        state                   =   State.BUSY;

        if (gSettingsView.activeSelf)
        {
            gSettingsView.SetActive(false);
        }
        gParent.SetActive(true);
        AudioManager.Play(SFX.Type.POPUP_IN);
        RectTransform rectTransform         = GetComponent<RectTransform>();
        RectTransform canvasRectTransform   = mapCamera.canvas.GetComponent<RectTransform>();
        // The share of the canvas width the panel covers. The 30 units are taken off the panel
        // width before scaling.
        float   ratio               = (rectTransform.rect.width - 30) * transform.localScale.x / canvasRectTransform.rect.width;
        // The camera's visible world width is twice the orthographic size times the canvas aspect.
        // Size 10 on a 1000×2000 canvas gives 10 units, so a ratio of 0.5 pans 5 units left.
        float cameraWorldWidth = (Camera.main.orthographicSize) / canvasRectTransform.rect.height * canvasRectTransform.rect.width * 2;
        Vector3 cameraOffset    = new Vector3( cameraWorldWidth * ratio, 0, 0 );
        yield return StartCoroutine( mapCamera.PanTo(mapCamera.transform.position - cameraOffset) );

        if (isTutorial)
        {
            GameObject tutorial = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-quest")), transform.parent) as GameObject;
            // Centers the tutorial shroud between the second and third items, so at least three
            // items must exist here.
            tutorial.transform.position = (questItemViewList[1].transform.position + questItemViewList[2].transform.position) * 0.5f;
            TutorialShroudQuest tutorialShroudQuest = tutorial.GetComponent<TutorialShroudQuest>();
            tutorialShroudQuest.UpdateHintPosition(mapCamera.transform.position.x);
        }
        state                   =   State.OPEN;
    }
    public IEnumerator          SlideOut( TweenCallback callback = null )
    {
        state                   =   State.BUSY;
        AudioManager.Play(SFX.Type.POPUP_OUT);
        // State stays BUSY until the camera has finished panning back.
        yield return StartCoroutine( mapCamera.PanBack() );

        gShroud.SetActive(false);

        gParent.SetActive(false);
        state                   =   State.CLOSED;

        if (isTutorial)
        {
            isTutorial = false;
            tutorialSubject.SetState(TutorialSubject.State.NONE);
            // During the tutorial the caller's callback is discarded, so Go only closes the panel
            // and ends the tutorial.
            callback = null;
        }

        GemMeterExecutePendingAnimationIfAny();

        if (!gSettingsView.activeSelf)
        {
            gSettingsView.SetActive(true);
        }

        // The callback runs last, after the panel is CLOSED and the settings view is shown again.
        if (callback != null)
        {
            callback(); ;
        }
    }
    public override void OnCancel()
    {
        // Cancel is ignored mid-slide. Otherwise it closes the panel, even if it is already
        // closed.
        if( state != State.BUSY )
        {
            StartCoroutine( SlideOut() );
        }
    }
    public void OnAddRandomQuest()
    {
        questManager.AddRandomQuest();
        // QUEST_LOADED is the state that Update answers with LoadQuests, so the new quest appears
        // in the list.
        islandMapSubject.SetState(IslandMapSubject.State.QUEST_LOADED);
    }
    public void OnChestClicked()
    {
        popupCommand.Execute(PopupType.COIN_CHEST_INFO);
    }

    private System.DateTime GetLastQuestAcquisitionTime()
    {
        if (PlayerPrefs.HasKey("QuestLastAcquisitionTime"))
        {
            // The time is stored as the string form of DateTime.ToBinary and converted back here.
            return System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("QuestLastAcquisitionTime")));
        }
        else
        {
            // With no saved value, the current time is saved and used, which starts a fresh
            // four-hour wait.
            SetLastQuestAcquisitionTime(System.DateTime.Now);
            return System.DateTime.Now;
        }
    }
    public void SetLastQuestAcquisitionTime(System.DateTime time)
    {
        PlayerPrefs.SetString("QuestLastAcquisitionTime", time.ToBinary().ToString());
    }

    private void SetTimeText(string strTime)
    {
        txtNextQuestPanel.text = "Next quest in: " + strTime;
    }

    private void OnTimeUpdated()
    {
        // There is one quest every 14400 seconds (4 hours), and the +1 makes the truncation round
        // up. After 3600.5 seconds, 14400 − 3600.5 + 1 = 10800.5 → 10800.
        int timeLeft = (int)(14400.0 - (System.DateTime.Now - GetLastQuestAcquisitionTime()).TotalSeconds + 1.0);
        if (timeLeft > 0)
        {
            int hr = timeLeft / 3600;
            int leftSecond = timeLeft - hr * 3600;
            int min = leftSecond / 60;
            int sec = leftSecond % 60;
            // Hours show only when nonzero: 10800 reads "03:00:00" and 125 reads "02:05".
            SetTimeText((hr > 0 ? hr.ToString("D2") + ":" : string.Empty) + min.ToString("D2") + ":" + sec.ToString("D2"));
        } else
        {
            // Reached when the wait is over; new quests are added there.
            CheckAndAddQuest();
        }        
    }

    private void CheckAndAddQuest()
    {
        int addedCount = 0;
        // Catches up on every whole 4-hour period that has passed, but stops at 3 quests. Nine
        // hours with 1 quest adds two and leaves the stamp 1 hour old.
        while ((14400.0 - (System.DateTime.Now - GetLastQuestAcquisitionTime()).TotalSeconds) <= 0 && questManager.GetQuestList().Count < 3)
        {
            questManager.AddRandomQuest();
            addedCount++;
            // Advances the stamp by exactly one period, not to now, so leftover time carries into
            // the next wait. While 3 quests are held the stamp is left unchanged.
            SetLastQuestAcquisitionTime(GetLastQuestAcquisitionTime().AddSeconds(14400.0));
        }

        if (addedCount > 0)
        {
            // The list is rebuilt only when something was actually added.
            islandMapSubject.SetState(IslandMapSubject.State.QUEST_LOADED);
        }

        UpdateNextQuestPanel();
    }

    private void UpdateNextQuestPanel()
    {
        // The countdown panel shows only while there is room for another quest (fewer than 3).
        if (questManager.GetQuestList().Count < 3)
        {
            if (!gNextQuestPanel.activeSelf)
            {
                gNextQuestPanel.SetActive(true);
            }
        } else {
            if (gNextQuestPanel.activeSelf)
            {
                gNextQuestPanel.SetActive(false);
            }
        }
    }
}
