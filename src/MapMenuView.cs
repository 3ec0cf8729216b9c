/*
 * Runs the map screen's overlay UI: the island arrows, the coin quest meter, the quest and coin
 * pot buttons with their countdown banners, the tutorial shrouds and the data-loading shroud.
 * Start attaches this view to three injected subjects and OnDestroy detaches it.
 * ObserverInterface.Update reacts to tutorialSubject and islandMapSubject state changes, mostly by
 * calling the IslandMapView passed in through SetIslandMapView, so that view must be set before
 * any notification arrives. OnIslandLoaded caches the current map number, and the prev/next
 * handlers step from that cached value. TIME_CHANGE notifications refresh the countdown banners
 * from timestamps kept in PlayerPrefs and on the player.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using strange.extensions.mediation.impl;

public class MapMenuView : View, ObserverInterface
{
	public MapCamera mapCamera;
	public Button buttonPrev;
	public Button buttonNext;
	public TextMeshProUGUI txtIslandTitle;

	public GameObject gCoinProgressMeter;
	public TextMeshProUGUI txtCoinProgress;
	public GameObject gFillCoinProgress;
	public GameObject gCandyCane;
	public SpineGraphicPlayerWithInterval sgpwiGiftBox;

	public GameObject gQuestButton;
	public GameObject gQuestBadge;
	public GameObject gQuestBanner;
	public TextMeshProUGUI txtQuestBanner;

	public GameObject gCoinPotParent;
	public GameObject gCoinPotButton;
	public GameObject gCoinPotBackground;
	public GameObject gCoinPotImage;
	public GameObject gCoinPotBadge;
	public GameObject gCoinPotBanner;
	public TextMeshProUGUI txtCoinPotBanner;

	public GameObject gDataLoadingShroud;
	public GameObject gLocalNotificationView;

	public GameObject gSettingsView;
	public GameObject gBirdpediaBadge;

	/// <summary>
	/// Assigned by SetIslandMapView; most tutorial and notification branches dereference it.
	/// </summary>
	private IslandMapView islandMapView;

	/// <summary>
	/// Cached copy of player.MapNumber, refreshed only in OnIslandLoaded; until the first island
	/// load it holds the enum's default value.
	/// </summary>
	private MapNumber mapNumber;

	private TutorialShroudBirdpediaIcon tutorialShroudBirdpediaIcon;
	/// <summary>
	/// Set only when ShowAfterCoinPotLevelTutorial spawns its shroud; stays null otherwise, so
	/// OnCoinPotClicked checks it.
	/// </summary>
	private TutorialShroudCoinPotIcon tutorialShroudCoinPotIcon;

	/// <summary>
	/// Makes UpdateCoinProgress start the looping candy cane and scale tweens once; nothing here
	/// resets it.
	/// </summary>
	private bool giftBoxIsAnimating;

	[Inject]
	public IPlayer player { get; set; }

	[Inject]
	public IslandLoadCommand islandLoadCommand { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public PlayerLevelProgress playerLevelProgress { get; set; }

	[Inject]
	public TutorialSubject tutorialSubject { get; set; }

	[Inject]
	public IslandMapSubject islandMapSubject { get; set; }

	[Inject]
	public PlayerLife playerLife { get; set; }

	[Inject]
	public LifeUpdateCommand lifeUpdateCommand { get; set; }

	[Inject]
	public PopupCoinQuestCongratsCommand popupCoinQuestCongratsCommand { get; set; }

	[Inject]
	public PopupTurtleGiftCommand popupTurtleGiftCommand { get; set; }

	[Inject]
	public QuestManager questManager { get; set; }

	[Inject]
	public NextActionCommand nextActionCommand { get; set; }

	public void SetIslandMapView(IslandMapView theIslandMapView)
	{
		islandMapView = theIslandMapView;
	}

	public void UpdateButtons(MapNumber mapNumber)
	{
		// Prev is hidden on MapNumber.ONE and next on MapNumber.TEN; e.g. ONE shows only next, and
		// a middle map shows both.
		if (mapNumber > MapNumber.ONE)
		{
			buttonPrev.gameObject.SetActive(true);
		}
		else
		{
			buttonPrev.gameObject.SetActive(false);
		}
		if (mapNumber < MapNumber.TEN)
		{
			buttonNext.gameObject.SetActive(true);
		}
		else
		{
			buttonNext.gameObject.SetActive(false);
		}
	}

	public void OnPrevMapClicked()
	{
		// Steps from the cached mapNumber, so it depends on OnIslandLoaded having run; the arrows
		// hidden by UpdateButtons keep it inside ONE..TEN only if that was called with the same
		// number.
		islandLoadCommand.Execute(mapNumber - 1);
	}

	public void OnNextMapClicked()
	{
		islandLoadCommand.Execute(mapNumber + 1);
	}

	public void OnBirdpediaClicked()
	{
		// The badge comes back only on an ACTIVATE_BIRDPEDIA_BADGE notification.
		gBirdpediaBadge.SetActive(false);

		popupCommand.Execute(PopupType.BIRDPEDIA);
	}

	public void OnGemShopClicked()
	{
		popupCommand.Execute(PopupType.GEM_SHOP);
	}

	public void OnLifeShopClicked()
	{
		popupCommand.Execute(PopupType.LIFE_SHOP);
	}

	public void OnDailyBonusClicked()
	{
		popupCommand.Execute(PopupType.DAILY_BONUS_WHEEL);
	}

	public void OnCoinPotClicked()
	{
		if (tutorialShroudCoinPotIcon != null)
		{
			tutorialShroudCoinPotIcon.OnDismissed();
		}
		popupCommand.Execute(PopupType.COIN_POT);
	}

	public void SetIslandTitleText(string str)
	{
		txtIslandTitle.text = str;
	}

	public void UpdateQuestsButton()
	{
		int score = player.GetScoreList().Count;
		// The length of the score list is compared against
		// ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER; the button appears once the count reaches it.
		if (player.GetScoreList().Count < ViewConstant.LEVEL_QUESTS_UNLOCKS_AFTER)
		{ // Hide quest button
			gQuestButton.SetActive(false);
		}
		else
		{ // Enable quest button
			gQuestButton.SetActive(true);
		}
	}

	public void ShowAfterHunterTutorial()
	{
		// The shroud goes under this view's parent, not under this view; when it closes, its
		// callback animates the player marker.
		GameObject tutShroudObj = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-after-hunter")), this.transform.parent) as GameObject;

		TutorialShroudAfterHunter tutShroud = tutShroudObj.GetComponent<TutorialShroudAfterHunter>();

		tutShroud.SetCallBack(
			new DG.Tweening.TweenCallback(
				delegate()
				{ // After tutorial does close
					islandMapView.AnimatePlayerMarker();
				}
			)
		);
	}

	public void ShowAfterLevelOneTutorial()
	{
		GameObject tutShroudObj = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-after-level-1")), this.transform.parent) as GameObject;
		// Moved down by 15% of the camera's orthographic size; e.g. size 10 moves it 1.5 world
		// units.
		tutShroudObj.transform.position -= new Vector3(0f, Camera.main.orthographicSize * 0.15f);

		TutorialShroudMap tutShroud = tutShroudObj.GetComponent<TutorialShroudMap>();

		tutShroud.SetCallBack(
			new DG.Tweening.TweenCallback(
				delegate()
				{ // After tutorial does close
					islandMapView.AnimateHunterMarker(LevelNumber.TEN);
				}
			)
		);
	}

	public void ShowAfterLevelTenTutorial()
	{
		GameObject tutShroudObj = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-after-level-10")), this.transform.parent) as GameObject;
		tutShroudObj.transform.position -= new Vector3(0f, Camera.main.orthographicSize * 0.15f);

		TutorialShroudMap tutShroud = tutShroudObj.GetComponent<TutorialShroudMap>();

		tutShroud.SetCallBack(
			new DG.Tweening.TweenCallback(
				delegate()
				{ // After tutorial does close
					// Callbacks nest: the hunter marker moves to FIFTEEN and fades, and only then
					// are level icons and the coin meter refreshed.
					islandMapView.AnimateAndFadeHunterMarker(LevelNumber.FIFTEEN, new DG.Tweening.TweenCallback(
						delegate()
						{
							islandMapView.UpdateLevelIcons();
							UpdateCoinProgress(player);
						}));
				}
			)
		);
	}

	public void ShowAfterLevelSeventeenTutorial()
	{
		// The turtle may already be gone, so destruction is guarded before the gift popup opens.
		if (islandMapView.mapTurtle != null)
		{
			Destroy(islandMapView.mapTurtle.gameObject);
		}

		popupTurtleGiftCommand.Execute(
			new DG.Tweening.TweenCallback(
				delegate()
				{ // After tutorial does close
					islandMapView.AnimatePlayerMarker();
				}
			)
		);
	}

	public void ShowAfterCoinPotLevelTutorial()
	{
		MapCoinPotView mapCoinPotView = FindObjectOfType<MapCoinPotView>();
		// With no MapCoinPotView in the scene nothing happens, including the input unblock that
		// the final callback would send.
		if (mapCoinPotView != null)
		{
			// The image's local position, sibling index and parent are saved, so it can be
			// positioned in the parent's space and then put back in place.
			Vector3 originalPosition = gCoinPotImage.transform.localPosition;
			int originalSiblingIndex = gCoinPotImage.transform.GetSiblingIndex();
			Transform originalParent = gCoinPotImage.transform.parent;
			gCoinPotImage.transform.SetParent(this.transform.parent);
			// The pot's screen point minus the screen centre, divided by the canvas scaler and
			// this view's scale, gives a local offset; e.g. on a 1080-wide screen a pot at pixel x
			// 740 gives 200 before scaling.
			gCoinPotImage.transform.localPosition = (Camera.main.WorldToScreenPoint(new Vector3(mapCoinPotView.transform.position.x, mapCoinPotView.transform.position.y, -10f)) - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f)) / MapCamera.canvasScaler / this.transform.localScale.x;
			// The scale is divided by the pot parent's scale and the camera's orthographic size,
			// so the image starts near the on-map pot's apparent size.
			gCoinPotImage.transform.localScale = 0.75f * Vector3.one / gCoinPotParent.transform.localScale.x / Camera.main.orthographicSize;
			// SetParent keeps world position by default, so restoring the parent converts the
			// computed position and scale into the original parent's local space.
			gCoinPotImage.transform.SetParent(originalParent);
			gCoinPotImage.transform.SetSiblingIndex(originalSiblingIndex);

			// The on-map pot is hidden and the menu button shown in its place.
			mapCoinPotView.gameObject.SetActive(false);
			gCoinPotButton.gameObject.SetActive(true);

			float gCoinPotBackgroundOriginalPosX = gCoinPotBackground.transform.localPosition.x;
			// Background, badge and banner each start 480 units to the left and slide back to
			// their saved x over 0.4s after a 0.2s delay.
			gCoinPotBackground.transform.localPosition -= new Vector3(480f, 0);
			DOTween.Sequence().SetDelay(0.2f).Append(gCoinPotBackground.transform.DOLocalMoveX(gCoinPotBackgroundOriginalPosX, 0.4f));
			float gCoinPotBadgeOriginalPosX = gCoinPotBadge.transform.localPosition.x;
			gCoinPotBadge.transform.localPosition -= new Vector3(480f, 0);
			DOTween.Sequence().SetDelay(0.2f).Append(gCoinPotBadge.transform.DOLocalMoveX(gCoinPotBadgeOriginalPosX, 0.4f));
			float gCoinPotBannerOriginalPosX = gCoinPotBanner.transform.localPosition.x;
			gCoinPotBanner.transform.localPosition -= new Vector3(480f, 0);
			DOTween.Sequence().SetDelay(0.2f).Append(gCoinPotBanner.transform.DOLocalMoveX(gCoinPotBannerOriginalPosX, 0.4f));

			// The move back takes 1s, and the joined scale sequence (0.6s up to 1.2, then 0.4s to
			// 1) also lasts 1s, so both end together before the callback runs.
			DOTween.Sequence().Append(
				gCoinPotImage.transform.DOLocalMove(originalPosition, 1f)
			).Join(
				DOTween.Sequence().Append(
					gCoinPotImage.transform.DOScale(1.2f, 0.6f).SetEase(Ease.OutCubic)
				).Append(
					gCoinPotImage.transform.DOScale(1f, 0.4f).SetEase(Ease.OutCirc)
				)
			).AppendCallback(
				delegate()
				{
					// After the fly-in, the icon shroud is placed on the pot button with its arrow
					// 3 units below, CoinPotView.isTutorial is set, and input is unblocked.
					GameObject tutShroudObj = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-coin-pot-icon")), this.transform.parent) as GameObject;
					tutShroudObj.transform.position = gCoinPotParent.transform.position;
					tutorialShroudCoinPotIcon = tutShroudObj.GetComponent<TutorialShroudCoinPotIcon>();
					tutorialShroudCoinPotIcon.UpdateHintPositionToCameraPosition();
					tutorialShroudCoinPotIcon.arrow.SetOriginalPos(gCoinPotParent.transform.position + new Vector3(0, -3f));
					CoinPotView.isTutorial = true;
					islandMapSubject.SetState(IslandMapSubject.State.UNBLOCK_INPUT);
				}
			);
		}
	}

	protected override void Start()
	{
		base.Start();

		playerLevelProgress.Attach(this);
		tutorialSubject.Attach(this);
		islandMapSubject.Attach(this);

		// The notification view starts out matching the saved switch;
		// ENABLE/DISABLE_LOCAL_NOTIFICATION states change it later.
		if (SettingsView.GetNotiSwitch())
		{
			gLocalNotificationView.SetActive(true);
		}
		else
		{
			gLocalNotificationView.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		// Detaching stops the subjects from calling Update on a destroyed view.
		playerLevelProgress.Detach(this);
		tutorialSubject.Detach(this);
		islandMapSubject.Detach(this);

		base.OnDestroy();
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == tutorialSubject)
		{
			switch (tutorialSubject.GetState())
			{
				// An explicit no-op, so QUEST does not fall through to the default player marker
				// animation.
				case TutorialSubject.State.QUEST:
				{
					break;
				}
				case TutorialSubject.State.AFTER_HUNTER:
				{
					// Invoke looks methods up by name, so renaming any ShowAfter... method
					// silently breaks these delayed calls.
					Invoke("ShowAfterHunterTutorial", 0.5f);
					break;
				}
				case TutorialSubject.State.AFTER_LEVEL_1:
				{
					// The hunter marker and camera move to level TWO first; the tutorial shroud
					// appears 1.35s later.
					islandMapView.PlaceHunterMarker(LevelNumber.TWO);
					islandMapView.AnimateCamera(LevelNumber.TWO);
					Invoke("ShowAfterLevelOneTutorial", 1.35f);
					break;
				}
				case TutorialSubject.State.AFTER_LEVEL_10:
				{
					islandMapView.PlaceHunterMarker(LevelNumber.ELEVEN);
					islandMapView.AnimateCamera(LevelNumber.ELEVEN);
					Invoke("ShowAfterLevelTenTutorial", 1.35f);
					break;
				}
				case TutorialSubject.State.AFTER_LEVEL_17:
				{
					MapTurtle mapTurtle = FindObjectOfType<MapTurtle>();
					if (mapTurtle != null)
					{
						// If a turtle is on the map it shows its text, and the gift sequence
						// starts 1.5s later.
						mapTurtle.ShowNewText("Thanks!");
					}
					Invoke("ShowAfterLevelSeventeenTutorial", 1.5f);
					break;
				}
				case TutorialSubject.State.AFTER_BIRD_RESCUE_LEVEL:
				{
					MapBirdView mapBirdView = FindObjectOfType<MapBirdView>();
					if (mapBirdView != null)
					{
						mapBirdView.Activate();
					}
					// Input is released at once here, unlike the shroud-based cases, which wait on
					// a callback.
					islandMapView.UnblockInput();
					break;
				}
				case TutorialSubject.State.AFTER_COIN_POT_LEVEL:
				{
					Invoke("ShowAfterCoinPotLevelTutorial", 1f);
					break;
				}
				default:
				{
					// Every other tutorial state just animates the player marker.
					islandMapView.AnimatePlayerMarker();
					break;
				}
			}
		}
		else if (theChangedSubject == islandMapSubject)
		{
			if (islandMapSubject.GetState() == IslandMapSubject.State.COLLECT_COIN)
			{
				// After the icons finish updating, the meter is refreshed and then any callback
				// stored on the subject is run.
				islandMapView.UpdateLevelIcons(new DG.Tweening.TweenCallback(
					delegate
					{
						UpdateCoinProgress(player);
						if (islandMapSubject.callback != null)
						{
							islandMapSubject.callback();
						}
					}
				));
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.FLY_TO_LEVEL)
			{
				// Finds the island whose level range holds the player's level; islands are indexed
				// from 0 and map numbers from 1, so islands[2] gives map 3. If none matches,
				// player.MapNumber is kept.
				MapNumber playerRightMapNumber = player.MapNumber;
				List<Island> islands = player.GetIslands();
				for (int i = 0; i < islands.Count; i++)
				{
					if (player.LevelNumber >= islands[i].StartingLevel
					    && player.LevelNumber <= islands[i].EndingLevel)
					{
						playerRightMapNumber = (MapNumber)(i + 1);
						break;
					}
				}
				// On the right map the marker moves there; otherwise the island holding the level
				// is loaded.
				if (player.MapNumber == playerRightMapNumber)
				{
					islandMapView.PlacePlayerMarker(player.LevelNumber, true);
				}
				else
				{
					islandLoadCommand.Execute(playerRightMapNumber);
				}
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.BLOCK_INPUT)
			{
				islandMapView.SetCameraFocusOnLevel(player.LevelNumber);
				islandMapView.BlockInput();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.UNBLOCK_INPUT)
			{
				islandMapView.UnblockInput();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.PROFILE_PICTURE_LOADED)
			{
				islandMapView.UpdatePlayerProfilePicture();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.FRIEND_DATA_LOADED)
			{
				// The friend list is read after 0.8s and then cleared, so each loaded batch is
				// used once.
				DOTween.Sequence().SetDelay(0.8f).AppendCallback(
					delegate
					{
						islandMapView.AddFriendMarkers(islandMapSubject.GetFacebookFriends());
						islandMapSubject.ClearFacebookFriend();
					}
				);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.FRIEND_PROFILE_PICTURE_LOADED)
			{
				DOTween.Sequence().SetDelay(1f).AppendCallback(
					delegate
					{
						islandMapView.UpdateFriendProfilePictures(islandMapSubject.GetFacebookFriends());
						islandMapSubject.ClearFacebookFriend();
					}
				);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.FACEBOOK_LOGOFF)
			{
				islandMapView.SignOutFacebook();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.QUEST_NOTIFICATION_UPDATE)
			{
				UpdateQuestsButton();
				UpdateQuestNotification();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.SERVER_DATA_LOAD_STARTED)
			{
				gDataLoadingShroud.SetActive(true);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.SERVER_DATA_LOAD_SUCCEEDED)
			{
				gDataLoadingShroud.SetActive(false);
				player.Gem = player.Gem; // fire change event to update life and gem ui
				// Sets level progress to CHANGE so its observers refresh after the server load.
				playerLevelProgress.SetState(PlayerLevelProgress.State.CHANGE);
				questManager.CheckQuestsAfterLoadDataFromServer();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.SERVER_DATA_LOAD_FAILED)
			{
				gDataLoadingShroud.SetActive(false);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.ENABLE_LOCAL_NOTIFICATION)
			{
				gLocalNotificationView.SetActive(true);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.DISABLE_LOCAL_NOTIFICATION)
			{
				gLocalNotificationView.SetActive(false);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.TIME_CHANGE)
			{
				OnTimeUpdated();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.ACTIVATE_BIRDPEDIA_BADGE)
			{
				gBirdpediaBadge.SetActive(true);
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.NEW_ISLAND_LOADED)
			{
				OnIslandLoaded();
			}
			else if (islandMapSubject.GetState() == IslandMapSubject.State.NONE)
			{
				islandMapView.UnblockInput();
			}
		}
	}

	private void OnIslandLoaded()
	{
		// Makes the prev/next handlers step from the island that was just loaded.
		mapNumber = player.MapNumber;

		UpdateCoinProgress(player);

		// Same conditions under which UpdateCoinProgress shows the meter: the quest is set, not
		// yet rewarded and unlocked by score count.
		if ((player.coinQuest.status != CoinQuestStatus.REWARDED) &&
			(player.coinQuest.status != CoinQuestStatus.NOT_SET) &&
			player.GetScoreList().Count >= ViewConstant.COIN_QUEST_SHOW_LEVEL)
		{
			islandMapView.UpdateLevelIcons();
		}

		CheckBirdOnMap();

		// From COIN_POT_LEVEL on, the menu button replaces the pot object on the map.
		if (player.GetScoreList().Count >= ViewConstant.COIN_POT_LEVEL)
		{
			gCoinPotButton.gameObject.SetActive(true);

			MapCoinPotView mapCoinPotView = FindObjectOfType<MapCoinPotView>();
			if (mapCoinPotView != null)
			{
				mapCoinPotView.gameObject.SetActive(false);
			}
		}
		else
		{
			gCoinPotButton.gameObject.SetActive(false);
		}
	}

	private void CheckBirdOnMap()
	{
		MapBirdView mapBirdView = FindObjectOfType<MapBirdView>();
		if (mapBirdView != null)
		{
			// A bird already rewarded is hidden.
			if (player.DidReceiveBirdReward(mapBirdView.birdIndex))
			{
				mapBirdView.gameObject.SetActive(false);
			}
			else
			{
				mapBirdView.gameObject.SetActive(true);
				// birdIndex counts from 1 into BIRD_RESCUE_LEVELS; e.g. birdIndex 1 reads element
				// 0.
				mapBirdView.SetUnlockLevel(ViewConstant.BIRD_RESCUE_LEVELS[mapBirdView.birdIndex - 1]);
				if (player.GetScoreList().Count >= ViewConstant.BIRD_RESCUE_LEVELS[mapBirdView.birdIndex - 1])
				{
					mapBirdView.Activate();
				}
				else
				{
					// Below the unlock count the bird stays inactive and runs its idle coroutine.
					mapBirdView.StartCoroutine(mapBirdView.RestAfterIdle());
				}
			}
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Lives are refreshed only on resume, and not within the first second after scene load.
		if (!pauseStatus)
		{
			if (Time.timeSinceLevelLoad > 1.0f)
			{
				lifeUpdateCommand.Execute();
			}
		}
	}

	public void OnCoinQuestClicked()
	{
		// Complete only when every collect flag is true; an empty collects list counts as
		// complete.
		bool isCoinQuestComplete = true;
		for (int i = 0; i < player.coinQuest.collects.Count; i++)
		{
			if (!player.coinQuest.collects[i])
			{
				isCoinQuestComplete = false;
				break;
			}
		}
		if (isCoinQuestComplete)
		{
			popupCoinQuestCongratsCommand.Execute(
				new TweenCallback(
					delegate()
					{
						// The meter is hidden 0.1s later through Invoke by name, and the coins are
						// removed from the level icons.
						Invoke("DisableCoinProgressMeter", 0.1f);
						islandMapView.RemoveLevelIconCoins();
					}
				)
			);
		}
		else
		{
			popupCommand.Execute(PopupType.COIN_QUEST_INFO);
		}
	}

	private void DisableCoinProgressMeter()
	{
		gCoinProgressMeter.SetActive(false);
	}

	public void UpdateCoinProgress(IPlayer player)
	{
		// The meter is hidden when the quest is rewarded or not set, or when the score count is
		// below COIN_QUEST_SHOW_LEVEL.
		if (player.coinQuest.status == CoinQuestStatus.REWARDED || (player.coinQuest.status == CoinQuestStatus.NOT_SET) || player.GetScoreList().Count < ViewConstant.COIN_QUEST_SHOW_LEVEL)
		{
			// Hide meter
			gCoinProgressMeter.SetActive(false);
		}
		else
		{
			// Show meter
			gCoinProgressMeter.SetActive(true);
			int totalQuest = player.coinQuest.collects.Count;
			int totalCollect = 0;
			for (int i = 0; i < player.coinQuest.collects.Count; i++)
			{
				if (player.coinQuest.collects[i])
				{
					totalCollect++;
				}
			}
			txtCoinProgress.text = totalCollect.ToString() + " / " + totalQuest.ToString();
			// The fill width tweens over 1s to collected/total of 188 while keeping its height;
			// e.g. 3 of 4 gives 141.
			DOTween.To(() => {
				return gFillCoinProgress.GetComponent<RectTransform>().sizeDelta;
			}, delegate(Vector2 x) {
				gFillCoinProgress.GetComponent<RectTransform>().sizeDelta = x;
			}, new Vector2((float)totalCollect / (float)totalQuest * 188f, gFillCoinProgress.GetComponent<RectTransform>().sizeDelta.y), 1f);

			if (totalCollect >= totalQuest && !giftBoxIsAnimating)
			{
				giftBoxIsAnimating = true;
				// Each rotation step lasts 0.0625s, so the sixteen steps make a 1s wiggle that
				// starts after a 2s delay and loops indefinitely.
				float singleRotateTime = 0.25f / 4f;
				DOTween.Sequence().Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, -5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, -5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, -5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, -5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 5f), singleRotateTime)
				).Append(
					gCandyCane.transform.DORotateQuaternion(Quaternion.Euler(0, 0, 0), singleRotateTime)
				).SetDelay(2f).SetLoops(-1);

				// The scale pulse takes 0.5s up to 1.5 and 0.5s back, matching the wiggle's 1s
				// length, and also loops indefinitely.
				DOTween.Sequence().Append(
					gCandyCane.transform.DOScale(Vector3.one * 1.5f, singleRotateTime * 8f).SetEase(Ease.OutQuart)
				).Append(
					gCandyCane.transform.DOScale(Vector3.one, singleRotateTime * 8f).SetEase(Ease.OutBack)
				).SetDelay(2f).SetLoops(-1);

				sgpwiGiftBox.animationName = "openme";
			}
		}
	}

	private void UpdateQuestNotification()
	{
		// The badge shows whenever at least one quest is ready to collect.
		int questNotificationAmount = questManager.GetReadyForCollectQuestAmount();
		if (questNotificationAmount > 0)
		{
			gQuestBadge.SetActive(true);
		}
		else
		{
			gQuestBadge.SetActive(false);
		}
	}

	private DateTime GetLastQuestAcquisitionTime()
	{
		// The time is stored as the string of DateTime.ToBinary; when absent, the current time is
		// stored and returned, so the countdown starts from the first check.
		if (PlayerPrefs.HasKey("QuestLastAcquisitionTime"))
		{
			return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("QuestLastAcquisitionTime")));
		}
		else
		{
			SetLastQuestAcquisitionTime(DateTime.Now);
		}
		return DateTime.Now;
	}

	public void SetLastQuestAcquisitionTime(DateTime time)
	{
		PlayerPrefs.SetString("QuestLastAcquisitionTime", time.ToBinary().ToString());
	}

	private void OnTimeUpdated()
	{
		// The quest banner is used only while the quest list is empty.
		if (questManager.GetQuestList().Count > 0)
		{
			if (gQuestBanner.activeSelf)
			{
				gQuestBanner.SetActive(false);
			}
		}
		else
		{
			// Seconds left in a 4-hour window plus one; e.g. acquired 1 hour ago gives 14401 -
			// 3600 = 10801.
			int questRefreshDuration = (int)(4 * 60 * 60 + 1 - (DateTime.Now - GetLastQuestAcquisitionTime()).TotalSeconds);
			if (questRefreshDuration > 0)
			{
				if (!gQuestBanner.activeSelf)
				{
					gQuestBanner.SetActive(true);
				}
				// E.g. 10801 gives 3 hours, remainder 1, 0 minutes and 1 second, shown as
				// "03:00:01"; the hours part is dropped when zero.
				int hours = questRefreshDuration / 3600;
				int remainder = questRefreshDuration - hours * 3600;
				int minutes = remainder / 60;
				int seconds = remainder % 60;
				txtQuestBanner.text = (hours > 0 ? hours.ToString("D2") + ":" : string.Empty) + minutes.ToString("D2") + ":" + seconds.ToString("D2");
			}
			else
			{
				if (gQuestBanner.activeSelf)
				{
					gQuestBanner.SetActive(false);
				}
			}
		}
		// Seconds left in a one-hour window from player.LastCoinPotTime; while positive the banner
		// shows and the badge hides, and after expiry they swap.
		int coinPotRefreshDuration = (int)(60 * 60 + 1 - (DateTime.Now - player.LastCoinPotTime).TotalSeconds);
		if (coinPotRefreshDuration > 0)
		{
			if (!gCoinPotBanner.activeSelf)
			{
				gCoinPotBanner.SetActive(true);
			}
			if (gCoinPotBadge.activeSelf)
			{
				gCoinPotBadge.SetActive(false);
			}
			// Takes back the extra second added above; e.g. 30 minutes elapsed gives 1801, shown
			// as "30:00".
			coinPotRefreshDuration -= 1;
			int hours = coinPotRefreshDuration / 3600;
			int remainder = coinPotRefreshDuration - hours * 3600;
			int minutes = remainder / 60;
			int seconds = remainder % 60;
			txtCoinPotBanner.text = (hours > 0 ? hours.ToString("D2") + ":" : string.Empty)  + minutes.ToString("D2") + ":" + seconds.ToString("D2");
		}
		else
		{
			if (gCoinPotBanner.activeSelf)
			{
				gCoinPotBanner.SetActive(false);
			}
			if (!gCoinPotBadge.activeSelf)
			{
				gCoinPotBadge.SetActive(true);
			}
		}
	}
}
