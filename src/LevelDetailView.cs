/*
 * Drives the pre-level popup. Show fills in the level label, earned stars, friend scores, booster
 * locks and a tutorial highlight, and the play button triggers the level request command. The view
 * observes that command between Start and OnDestroy. On a successful result it hides itself,
 * switches the loading screen on, and loads the level that Show stored.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using TMPro;
using DG.Tweening;

public class LevelDetailView : PopupView, ObserverInterface
{
	public TextMeshProUGUI levelText;
	public GameObject[] starGameObjects;
	public GameObject gPlay;
	[SerializeField]
	private BoosterButtonView[] boosterButtonViews;
	public FriendScoreSectionView friendScoreSectionView;
	/// <summary>
	/// Set by Show and read by LoadLevel, so Show must run before play can lead to a load.
	/// </summary>
	[HideInInspector]
	public LevelNumber levelNumber;

	[Inject]
	public LevelRequestCommand levelRequestCommand { get; set; }

	[Inject]
	public LoadingViewSubject loadingViewSubject { get; set; }

	[Inject]
	public LevelLoadCommand levelLoadCommand { get; set; }

	[Inject]
	public FacebookManager facebookManager { get; set; }

	/// <summary>
	/// Set only when Show spawns the tutorial shroud; OnPlay destroys it.
	/// </summary>
	private TutorialShroudRect tutorialShroudRect;

	protected override void Start()
	{
		base.Start();
		// Paired with the Detach in OnDestroy so the command stops notifying this view once it is
		// destroyed.
		this.levelRequestCommand.Attach(this);
    }

    protected override void OnDestroy()
    {
		this.levelRequestCommand.Detach(this);
        base.OnDestroy();
    }

    public void OnPlay()
	{
		// Removes the tutorial highlight before the request runs.
		if (tutorialShroudRect != null)
			Destroy(tutorialShroudRect.gameObject);
        levelRequestCommand.Execute();
        // Scrolls the friend list back to its start over half a second, as OnCancel does.
        DOTween.To(() => friendScoreSectionView.scrollRect.horizontalNormalizedPosition, x => friendScoreSectionView.scrollRect.horizontalNormalizedPosition = x, 0, 0.5f).SetEase(Ease.InExpo);

    }

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		// Other subjects are ignored, and any result other than SUCCEED does nothing here.
		if (theChangedSubject == this.levelRequestCommand)
		{
			if (this.levelRequestCommand.GetResult() == LevelMapCommandAbstract.Result.SUCCEED)
			{
				// LoadLevel is handed to Hide as its callback, and the loading view is then set to
				// CHANGE and then SHOW, in that order.
				this.Hide(LoadLevel);
				this.loadingViewSubject.SetState(LoadingViewSubject.State.CHANGE);
				this.loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
            }
		}
	}

    public void Show(IPlayer player)
	{
		this.levelNumber = player.LevelNumber;
		this.levelText.text = "Level " + this.levelNumber;
        var starNumber = player.GetStars(this.levelNumber);
        // Only turns stars on, up to the earned count; stars at or past that count keep whatever
        // state they already had. With 2 stars and three objects, indexes 0 and 1 are activated.
        for (int i = 0; i < this.starGameObjects.Length; i++)
        {
            if (i < starNumber)
            {
                this.starGameObjects[i].SetActive(true);
            }
        }

        base.Show(() =>
        {
            // Spawns the play-button highlight only on level TWO while the player has fewer than
            // two recorded scores.
            if (player.GetScoreList().Count < 2 && player.LevelNumber == LevelNumber.TWO)
            {
                var instance = GameObject.Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-rect")), transform.parent) as GameObject;
                instance.transform.position = this.gPlay.transform.position;
                tutorialShroudRect = instance.GetComponent<TutorialShroudRect>();
                // Stores the arrow's world position after the shroud has been moved onto the play
                // button.
                tutorialShroudRect.tutorialArrow.SetOriginalPos(tutorialShroudRect.tutorialArrow.transform.position);
            }

            this.friendScoreSectionView.Init(player.LevelNumber, player.GetScore(player.LevelNumber));
            var sequence = DOTween.Sequence();
            // Slides the friend score section 800 local units down from where it stands, so y 100
            // ends at -700 after 0.4 s.
            sequence.Append(this.friendScoreSectionView.transform.DOLocalMoveY(this.friendScoreSectionView.transform.localPosition.y - 800, 0.4f).SetEase(Ease.OutBack));
        });

        // Boosters are locked while the count of recorded scores is below the unlock constant;
        // otherwise they are left as they are.
        if (player.GetScoreList().Count < ViewConstant.PRE_LEVEL_BOOSTER_UNLOCK_LEVEL)
        {
            for(int i = 0; i < this.boosterButtonViews.Length; i++)
            {
                boosterButtonViews[i].Lock();
            }
        }
    }

    public override void OnCancel()
    {
        base.OnCancel();
        DOTween.To(() => friendScoreSectionView.scrollRect.horizontalNormalizedPosition, x => friendScoreSectionView.scrollRect.horizontalNormalizedPosition = x, 0, 0.5f).SetEase(Ease.InExpo);
    }

    private void LoadLevel()
	{
		this.levelLoadCommand.Execute(this.levelNumber);
	}

	public void InviteFacebookFriends()
	{
		this.facebookManager.InviteFriends();
	}
}
