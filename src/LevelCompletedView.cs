/*
 * Runs the level-complete popup: Show logs the finish, fills the level and score texts, may stage
 * the candy-cane reward, hides sharing when not logged in, and opens the popup before starting the
 * score count-up and star fly-in coroutines. Buttons stay inert until AnimateStars sets
 * canBeDismissed at the end of its run. AnimateStars also copies each star's transform and active
 * state into LoadingView's static arrays. Closing from any button shows the loading view and rolls
 * the level back through the model.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using strange.extensions.mediation.impl;
using DG.Tweening;
using Facebook.Unity;

public class LevelCompletedView : PopupView
{
	[Inject]
	public ModelInterface modelInterface
	{
		get;
		set;
	}

	[Inject]
	public LoadingViewSubject loadingViewSubject
	{
		get;
		set;
	}

	[Inject]
	public StatsManager statsManager
	{
		get;
		set;
	}

	[Inject]
	public FacebookManager facebookManager
	{
		get;
		set;
	}

	public TextMeshProUGUI levelText;
	public GameObject[] starGameObjects;
	public GameObject[] starParticles;
	public AudioSource[] starSFXs;
	public TextMeshProUGUI oldScoreText;
	public TextMeshProUGUI newScoreText;

	public GameObject gIllustrationRegular;
	public GameObject gIllustrationCandyCane;
	public GameObject gCandyCane;

	[HideInInspector]
	public LevelNumber levelNumber;

	public FriendScoreSectionView friendScoreSectionView;

	public GameObject gNextButton;
	public GameObject gShareButton;

	private bool canBeDismissed;
	private FriendScoreView[] friendScoreViews;

	/// <summary>
	/// Stays at int.MaxValue until the friend-score section reports a rank, and is capped at 4 when
	/// sharing.
	/// </summary>
	private int finalRank = int.MaxValue;

	public void Show(IPlayer player, int oldScore)
	{
		// Only levels 1 to 6 log a finish conversion; other levels log nothing.
		if (player.LevelNumber == LevelNumber.LEVEL_1) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_1);
		} else if (player.LevelNumber == LevelNumber.LEVEL_2) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_2);
		} else if (player.LevelNumber == LevelNumber.LEVEL_3) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_3);
		} else if (player.LevelNumber == LevelNumber.LEVEL_4) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_4);
		} else if (player.LevelNumber == LevelNumber.LEVEL_5) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_5);
		} else if (player.LevelNumber == LevelNumber.LEVEL_6) {
			statsManager.logConversion (StatsManager.StatsConversions.FINISH_LEVEL_6);
		}

        levelNumber = player.LevelNumber;

		levelText.text = "Level " + levelNumber;
        
		int numOfCollectStars = player.LastPlayedStars;
		// Set before any animation, so the level counts as beaten even if the popup is closed
		// early.
		player.SuccessfullyBeatLastLevel = true;

		oldScoreText.text = "Your Best Score: " + Mathf.Max(player.LastPlayedScore,oldScore).ToString();
		newScoreText.text = "Your Score: 0";

		// Only the first uncollected quest entry for this level is used; the loop stops after it.
		if(player.coinQuest.status == CoinQuestStatus.AVAILABLE)
		{
			for(int i = 0; i < player.coinQuest.levels.Count; ++i)
			{
				if(player.coinQuest.levels[i] == player.LevelNumber && player.coinQuest.collects[i] == false)
				{
					gIllustrationRegular.SetActive(false);
					gIllustrationCandyCane.SetActive(true);

					Sequence candySequence = DOTween.Sequence ();
					// The delay follows the star timing: 0.25 s plus 0.5 s per star, so with 3
					// stars the cane moves in at 1.75 s, as the last star lands.
					candySequence.SetDelay (0.25f + 0.5f * numOfCollectStars);
					candySequence.Append (gCandyCane.transform.DOLocalMove (new Vector3 (-22, 57, 0), 1).SetEase (Ease.OutBack));
					candySequence.Join (gCandyCane.transform.DOScale(Vector3.one*0.8f, 1).SetEase (Ease.OutBack));

					// The collection is stored as soon as the popup opens, not when the animation
					// ends.
					player.coinQuest.SetCollectPlayerPrefs(player.LevelNumber);
					break;
				}
			}
		}

		// With no logged-in Facebook session the share button is hidden and the next button moved
		// to x = 0, keeping its height.
		if(!facebookManager.IsLoggedIn())
		{
			gShareButton.SetActive(false);
			gNextButton.transform.localPosition = new Vector3(0, gNextButton.transform.localPosition.y);
		}

		base.Show(delegate
		{	
			// Runs in the popup's show callback, so the rank for sharing is known only after the
			// popup has opened; the section then slides down 800 units.
			finalRank = friendScoreSectionView.Init (player.LevelNumber, oldScore, Mathf.Max (player.LastPlayedScore,oldScore));
			Sequence sequence = DOTween.Sequence();
			sequence.Append(friendScoreSectionView.transform.DOLocalMoveY(friendScoreSectionView.transform.localPosition.y-800, 0.4f).SetEase(Ease.OutBack));
		});

		// Started by method name, so renaming AnimateScore or AnimateStars breaks these calls
		// without a compile error.
		StartCoroutine("AnimateScore", player.LastPlayedScore);
		StartCoroutine("AnimateStars", numOfCollectStars);
	}

	public IEnumerator AnimateScore(int score)
	{
		yield return new WaitForSeconds(0.25f);

		float totalTime = 1.8f;
		float startedTime = Time.time;
		float currentScore = 0;
	
		while (true) {
			yield return new WaitForEndOfFrame();

			if(Time.time - startedTime >= totalTime)
			{
				currentScore = score;
			}
			else
			{
				// Each frame adds the frame's share of the total; with a score of 900 and a 0.02 s
				// frame that is +10. Once 1.8 s have passed the exact score is shown, so rounding
				// drift never stays on screen.
				currentScore += score * Time.deltaTime / totalTime;
			}
				
			newScoreText.text = "Your Score: " + currentScore.ToString("####");

			if(Time.time - startedTime >= totalTime)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Only the first `stars` entries fly in, but every star is recorded afterwards, so
	/// starParticles and starSFXs need at least `stars` entries and the LoadingView arrays one per
	/// star object.
	/// </summary>
	public IEnumerator AnimateStars(int stars)
	{
		yield return new WaitForSeconds(0.25f);

		for(int i = 0; i < starGameObjects.Length; i++)
		{
			if(i < stars)
			{
				// Stars come in from 120°, 90° and 60° for indices 0, 1 and 2.
				float deg = 120 - 30*(i);
				yield return new WaitForSeconds(0.45f);
				FlyIn(starGameObjects[i], deg);					
				yield return new WaitForSeconds(0.05f);
				starParticles[i].SetActive(true);
				starSFXs[i].Play();
				KnockBack(deg);
			}
		}

		// Total wait before dismissal: 0.25 s + 0.5 s per star + 0.35 s, so 2.1 s with three
		// stars.
		yield return new WaitForSeconds(0.35f);
			
		canBeDismissed = true;

		for(int i = 0; i < starGameObjects.Length; i++)
		{
			Transform parent = starGameObjects[i].transform.parent;
			// Briefly reparenting to this popup's parent makes the recorded local values relative
			// to that space; the original parent is restored right after.
			starGameObjects[i].transform.SetParent(this.transform.parent);
			LoadingView.starPositions [i] = starGameObjects [i].transform.localPosition;
			LoadingView.starRotations [i] = starGameObjects [i].transform.localRotation;
			LoadingView.starScales [i] = starGameObjects [i].transform.localScale;
			LoadingView.starEnables [i] = starGameObjects [i].activeSelf;
			starGameObjects[i].transform.SetParent(parent);
		}
	}

	/// <summary>
	/// The tween is built first with the current scale as its end value, then the star is pushed
	/// 280 units out along deg and enlarged to 1.2×, so when the tween starts it pulls the star
	/// back in 0.05 s.
	/// </summary>
	void FlyIn(GameObject g, float deg)
	{
		g.SetActive(true);
		Vector3 vec = new Vector3(Mathf.Cos(Mathf.Deg2Rad*deg)*280.0f, Mathf.Sin(Mathf.Deg2Rad*deg)*280.0f, 0);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(g.transform.DOLocalMove(Vector3.zero, 0.05f));
		sequence.Join(g.transform.DOScale(g.transform.localScale, 0.05f));
		g.transform.localPosition += vec;
		g.transform.localScale *= 1.2f;
	}

	/// <summary>
	/// Nudges the popup 0.1 units opposite the incoming star and shrinks it to 99% for 0.15 s, then
	/// returns it over another 0.15 s; the return targets are captured at call time.
	/// </summary>
	void KnockBack(float deg)
	{
		Vector3 vec = new Vector3(-Mathf.Cos(Mathf.Deg2Rad*deg)*0.1f, -Mathf.Sin(Mathf.Deg2Rad*deg)*0.1f, 0);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(this.transform.DOMove(this.transform.position + vec, 0.15f).SetEase(Ease.OutSine));
		sequence.Join(this.transform.DOScale(this.transform.localScale * 0.99f, 0.15f));
		sequence.Append(this.transform.DOMove(this.transform.position, 0.15f).SetEase(Ease.InSine));
		sequence.Join(this.transform.DOScale(this.transform.localScale, 0.15f));
	}
		
	/// <summary>
	/// Both this and OnQuit do nothing until the star animation has finished.
	/// </summary>
	public void OnNext()
	{
		if(!canBeDismissed)
			return;

		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		base.OnCancel(RollbackLevel);
	}

	public void OnQuit()
	{
		if(!canBeDismissed)
			return;
		
		loadingViewSubject.SetState(LoadingViewSubject.State.SHOW);
		base.OnCancel(RollbackLevel);
	}

	public void OnShare()
	{
		if(!canBeDismissed)
			return;

		// Ranks above 4 share the rank-4 page, so the link is chosen from ranks up to 4.
		if(finalRank>4)
		{
			finalRank = 4;
		}
        string platform = "editor";
		string url = "http://valralix.com/bird-blast-share-" + finalRank + "/?platform=" + platform;
		FB.ShareLink(new System.Uri(url), string.Empty, string.Empty, null, null);

		// Sharing also closes the popup through OnQuit, which runs the rollback.
		OnQuit();
	}

	private void HandleShareResult(IShareResult result)
	{

	}

	/// <summary>
	/// Passed to OnCancel as the close callback, so the model rollback runs when the popup closes.
	/// </summary>
	public void RollbackLevel()
	{
		modelInterface.rollbackLevel();
	}
		
}
