/*
 * Runs the island level map: it loads one map prefab per island, adds quest coins to its level
 * icons, and places or animates the player marker, hunter marker, friend markers and camera over
 * it. Island changes arrive through the observer Update from islandLoadCommand. If a map is
 * already shown, it flies out, rebuilds through CreateNewMap and flies back in; otherwise it
 * builds the first map directly and then runs firstMapCreatedCommand. Content holds the current
 * map, and most positioning methods search its LevelIconView children by level number and do
 * nothing while it is missing. Each camera move tweens both mapCamera and its canvas to the icon,
 * lifted by 15% of the main camera's orthographic size, and BlockInput and UnblockInput bracket
 * animations the player must not interrupt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using DG.Tweening;
using System.IO;

/// <summary>
/// Implements ObserverInterface so the three commands attached in Start can push their state
/// changes into Update; the same three are detached in OnDestroy.
/// </summary>
public class IslandMapView : View, ObserverInterface 
{
	public MapCamera mapCamera;
	public MapMenuView mapMenuView;
	public TutorialShroudCircle tutorialShroudCircle;
	public GameObject gClouds;
	public GameObject gTransitionClouds;
	/// <summary>
	/// The instantiated map prefab of the current island, replaced by CreateNewMap; while it is
	/// null, AnimateIslandLoading takes the first-island path instead of the fly-out and fly-in
	/// transition.
	/// </summary>
	[SerializeField] GameObject Content;

	/// <summary>
	/// Its offset is also used to place the hunter marker in PlaceHunterMarker, so changing it
	/// moves both markers.
	/// </summary>
	[SerializeField] PlayerMarker playerMarker;
	public HunterMarker hunterMarker;

	public GameObject gLoading;

	/// <summary>
	/// Full-screen overlay toggled by BlockInput and UnblockInput, and directly by
	/// CreateFirstIsland.
	/// </summary>
	public GameObject gInputBlocker;

	/// <summary>
	/// Set by CreateNewMap only for Stage02 before the turtle help level; it lives under Content
	/// and goes when Content is destroyed.
	/// </summary>
	public MapTurtle mapTurtle;

	public GameObject prefabPlayerFriendMarker;

	Vector2 tOnePrevPos;
	Vector2 tTwoPrevPos;

	[Inject] public IPlayer player { get; set; }
	[Inject] public IslandLoadCommand islandLoadCommand { get; set; }
	[Inject] public LevelLoadCommand levelLoadCommand { get; set; }
	[Inject] public LevelOpenCommand levelOpenCommand { get; set; }
	[Inject] public PopupCommand popupCommand { get; set; }
	[Inject] public FirstMapCreatedCommand firstMapCreatedCommand { get; set; }
	[Inject] public FacebookManager facebookManager { get; set; }
	/// <summary>
	/// Receives NEW_ISLAND_LOADED as the last step of CreateNewMap, after the markers, buttons and
	/// camera are set up.
	/// </summary>
	[Inject] public IslandMapSubject islandMapSubject { get; set; }
	
	/// <summary>
	/// Gives the menu a back reference in Awake, before Start attaches the commands; the menu may
	/// be unassigned.
	/// </summary>
	protected override void Awake()
	{
		if (mapMenuView != null)
		{
			mapMenuView.SetIslandMapView(this);
		}
	}

	/// <summary>
	/// Searches this view, not just Content, and instantiates a child icon only where none exists
	/// yet, so a repeated call does not duplicate child icons but does reapply quest coins.
	/// </summary>
	public void CreateLevelIcons()
	{
		string strLevelIcon = "prefab/level-map/level-icon";
		GameObject prefabLevelIcon = Resources.Load<GameObject>(strLevelIcon);
		LevelIconView[] levelIconList = GetComponentsInChildren<LevelIconView>();

		foreach (LevelIconView levelIcon in levelIconList)
		{
			if (levelIcon.levelIconChildView == null)
			{
				GameObject gLevelIconChild = GameObject.Instantiate(prefabLevelIcon, levelIcon.transform);
				levelIcon.levelIconChildView = gLevelIconChild.GetComponent<LevelIconChildView>();
				levelIcon.Init(player.GetLevelDifficulty((LevelNumber)levelIcon.levelNumber));
			}

			// Coins are shown only while the quest is neither rewarded nor declined and the player
			// has at least COIN_QUEST_SHOW_LEVEL scores; levels and collects are parallel lists
			// indexed by i. With levels [5, 8] and collects [true, false], only the icon for level
			// 8 gets a coin.
			if (player.coinQuest.status != CoinQuestStatus.REWARDED 
				&& player.coinQuest.status != CoinQuestStatus.NOT_PARTICIPATED 
				&& player.GetScoreList().Count >= ViewConstant.COIN_QUEST_SHOW_LEVEL)
			{
				for (int i = 0; i < player.coinQuest.levels.Count; ++i)
				{
					if ((LevelNumber)levelIcon.levelNumber == player.coinQuest.levels[i]
						&& player.coinQuest.collects[i] == false)
					{
						levelIcon.levelIconChildView.AddQuestCoin();
						// Stops at the first uncollected match, so an icon gets one coin even if
						// its level is listed twice.
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Icons without a child view have not been through CreateLevelIcons and have no coin to
	/// remove.
	/// </summary>
	public void RemoveLevelIconCoins()
	{
		LevelIconView[] levelIconList = GetComponentsInChildren<LevelIconView>();
		foreach (LevelIconView levelIcon in levelIconList)
		{
			if (levelIcon.levelIconChildView != null)
			{
				levelIcon.levelIconChildView.RemoveQuestCoin();
			}
		}
	}

	/// <summary>
	/// Brings coins in line with the quest after a level is played. A collected entry for the
	/// player's current level flies its coin to the progress meter and takes over the callback; a
	/// collected entry for any other level just removes its coin; an uncollected entry adds a coin
	/// unless the icon shows gCandyCane.
	/// </summary>
	public void UpdateLevelIcons(TweenCallback callback = null)
	{
		bool isAnimating = false;
		LevelIconView[] levelIconList = GetComponentsInChildren<LevelIconView>();
		foreach (LevelIconView levelIcon in levelIconList)
		{
			if (levelIcon.levelIconChildView != null)
			{
				for (int i = 0; i < player.coinQuest.levels.Count; ++i)
				{
					if ((LevelNumber)levelIcon.levelNumber == player.coinQuest.levels[i])
					{
						if (player.coinQuest.collects[i] == true)
						{
							if (player.LevelNumber == player.coinQuest.levels[i])
							{
								isAnimating = true;
								levelIcon.levelIconChildView.CollectQuestCoin(mapMenuView.gCoinProgressMeter.transform, callback);
							}
							else
							{
								levelIcon.levelIconChildView.RemoveQuestCoin();
							}
							// The loop stops only after a collected entry, so uncollected entries
							// keep scanning and a later entry for the same level can still match.
							break;
						}
						else if (levelIcon.levelIconChildView.gCandyCane == null)
						{
							levelIcon.levelIconChildView.AddQuestCoin();
						}
					}
				}
			}
		}

		// If no coin flight started, the callback fires at once; otherwise it was handed to
		// CollectQuestCoin, once for each icon that started a flight.
		if (isAnimating == false && callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Linear scan of this view's icons; returns the first icon with that number, or null when none
	/// matches.
	/// </summary>
	public LevelIconView GetLevelIconView(LevelNumber levelNumber)
	{
		LevelIconView[] levelIconList = GetComponentsInChildren<LevelIconView>();
		foreach (LevelIconView levelIcon in levelIconList)
		{
			if ((LevelNumber)levelIcon.levelNumber == levelNumber)
			{
				return levelIcon;
			}
		}
		return null;
	}

	/// <summary>
	/// The target is the icon for player.LevelNumber. With an orthographic size of 10, the camera
	/// goes 1.5 units above the icon, so the icon sits below the screen centre. The canvas follows
	/// over the same second but keeps its own z.
	/// </summary>
	public void AnimateCamera(LevelNumber levelNumber)
	{
		if (Content)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			foreach (LevelIconView levelIcon in levelIconList)
			{
				Vector3 pos = levelIcon.transform.position;
				if ((LevelNumber)levelIcon.levelNumber == player.LevelNumber)
				{
					DOTween.Sequence()
					.Append(mapCamera.transform.DOMove(new Vector3(pos.x, pos.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), 1f).SetEase(Ease.InOutSine));

					DOTween.Sequence()
						.Append(mapCamera.canvas.transform.DOMove(new Vector3(pos.x
																			, pos.y + Camera.main.orthographicSize * 0.15f
																			, mapCamera.canvas.transform.position.z), 1f)
																.SetEase(Ease.InOutSine));

					break;
				}
			}
		}
	}

	/// <summary>
	/// LevelNumber.NONE parks the marker under this view at y 1000 and hides it. Any other number
	/// reparents it under Content at the matching icon; if no icon matches, it stays where it was.
	/// </summary>
	public void PlaceHunterMarker(LevelNumber levelNumber, bool autoFocus = false)
	{
		if (Content)
		{
			if (levelNumber == LevelNumber.NONE)
			{
				hunterMarker.transform.SetParent(transform);
				hunterMarker.SetOriginalPosition(new Vector3(0f, 1000f, 0f));
				hunterMarker.gameObject.SetActive(false);
			}
			else
			{
				LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
				foreach (LevelIconView levelIcon in levelIconList)
				{
					if ((LevelNumber)levelIcon.levelNumber == levelNumber)
					{
						hunterMarker.gameObject.SetActive(true);
						hunterMarker.transform.SetParent(Content.transform);
						// Half the icon's scale; an icon at local scale 0.8 gives a marker at 0.4.
						hunterMarker.transform.localScale = levelIcon.transform.localScale * 0.5f;
						hunterMarker.SetOriginalPosition(levelIcon.transform.position + playerMarker.offset);

						if (autoFocus)
						{
							mapCamera.SetPosition(
								new Vector3(levelIcon.transform.position.x,
											levelIcon.transform.position.y + Camera.main.orthographicSize * 0.15f,
											ViewConstant.MAP_CAMERA_Z_DEPTH));
							// The camera is snapped, not tweened, so the new position is reported
							// to om right away, and the centre is reset to the freshly placed
							// Content.
							mapCamera.om.CameraPositionChanged(mapCamera.transform.position);
							mapCamera.cameraCenterPos = Content.transform.position;
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Hops the hunter marker through the icons at indices 1 to 9 of Content's icon array, in
	/// hierarchy order and not by level number. The map must hold at least 10 icons, or the index
	/// throws.
	/// </summary>
	public void AnimateHunterMarker(LevelNumber levelNumber)
	{
		if (Content)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			List<LevelIconView> lLevelIconNext = new List<LevelIconView>();
			for (int index = 1; index < 10; ++index)
			{
				lLevelIconNext.Add(levelIconList[index]);
			}

			hunterMarker.SetState(HunterMarker.State.MOVING);
			// Reparented to this view so the world-space DOMove targets are not affected by
			// Content's transform during the walk.
			hunterMarker.transform.SetParent(transform);
			float speed = 0.3f;
			Ease easetween = Ease.Linear;
			// Nine 0.3 s linear hops, 2.7 s in all. The closing callback stores where the marker
			// ended as its original position and returns it to IDLE.
			DOTween.Sequence()
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[0].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[1].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[2].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[3].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[4].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[5].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[6].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[7].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[8].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.AppendCallback(() => {
					hunterMarker.SetOriginalPosition(hunterMarker.transform.position);
					hunterMarker.SetState(HunterMarker.State.IDLE);
				});


			// The camera takes the same nine hops at the same speed to stay in step with the
			// marker, then eases back over 1 s to the icon at index 0, 3.7 s in all.
			DOTween.Sequence()
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[0].transform.position.x, lLevelIconNext[0].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[1].transform.position.x, lLevelIconNext[1].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[2].transform.position.x, lLevelIconNext[2].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[3].transform.position.x, lLevelIconNext[3].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[4].transform.position.x, lLevelIconNext[4].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[5].transform.position.x, lLevelIconNext[5].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[6].transform.position.x, lLevelIconNext[6].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[7].transform.position.x, lLevelIconNext[7].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[8].transform.position.x, lLevelIconNext[8].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(levelIconList[0].transform.position.x, levelIconList[0].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), 1f).SetEase(Ease.InOutSine));

			// The canvas mirrors the camera tween. At the end it spawns the tutorial shroud, whose
			// own callback starts AnimatePlayerMarker.
			DOTween.Sequence()
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[0].transform.position.x
																	, lLevelIconNext[0].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[1].transform.position.x
																	, lLevelIconNext[1].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[2].transform.position.x
																	, lLevelIconNext[2].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[3].transform.position.x
																	, lLevelIconNext[3].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[4].transform.position.x
																	, lLevelIconNext[4].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[5].transform.position.x
																	, lLevelIconNext[5].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[6].transform.position.x
																	, lLevelIconNext[6].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[7].transform.position.x
																	, lLevelIconNext[7].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[8].transform.position.x
																	, lLevelIconNext[8].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(levelIconList[0].transform.position.x
																	, levelIconList[0].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), 1f).SetEase(Ease.InOutSine))
				.AppendCallback(() => {
					GameObject gTutorialShroud = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-before-level-2")), mapMenuView.transform.parent) as GameObject;
					// Shifts the shroud down by the same 15% of orthographic size the camera was
					// lifted by, so it lines up with the icon on screen.
					gTutorialShroud.transform.position = gTutorialShroud.transform.position - new Vector3(0f, Camera.main.orthographicSize * 0.15f);
					TutorialShroudMap tutorialShroudMap = gTutorialShroud.GetComponent<TutorialShroudMap>();
					tutorialShroudMap.SetCallBack(()=>{
						AnimatePlayerMarker();
					});
				});
		}
	}

	/// <summary>
	/// Same walk as AnimateHunterMarker over indices 10 to 14, so the map needs at least 15 icons.
	/// Join starts both fades together with the fifth hop at 1.2 s, and they last 1 s, so the
	/// marker sequence ends at 2.2 s.
	/// </summary>
	public void AnimateAndFadeHunterMarker(LevelNumber levelNumber, TweenCallback callback)
	{
		if (Content)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			List<LevelIconView> lLevelIconNext = new List<LevelIconView>();
			for (int index = 10; index < 15; ++index)
			{
				lLevelIconNext.Add(levelIconList[index]);
			}
			hunterMarker.SetState(HunterMarker.State.MOVING);
			hunterMarker.transform.SetParent(transform);
			float speed = 0.3f;
			Ease easetween = Ease.Linear;
			DOTween.Sequence()
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[0].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[1].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[2].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[3].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Append(hunterMarker.transform.DOMove(lLevelIconNext[4].transform.position + hunterMarker.offset, speed).SetEase(easetween))
				.Join(hunterMarker.sprFace.DOFade(0f, 1f))
				.Join(hunterMarker.sprFrame.DOFade(0f, 1f))
				.AppendCallback(() => {
					hunterMarker.SetOriginalPosition(hunterMarker.transform.position);
					hunterMarker.SetState(HunterMarker.State.IDLE);
				});

			DOTween.Sequence()
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[0].transform.position.x, lLevelIconNext[0].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[1].transform.position.x, lLevelIconNext[1].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[2].transform.position.x, lLevelIconNext[2].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[3].transform.position.x, lLevelIconNext[3].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.Append(mapCamera.transform.DOMove(new Vector3(lLevelIconNext[4].transform.position.x, lLevelIconNext[4].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), speed).SetEase(easetween))
				.AppendCallback(() => {
					// After the five hops (1.5 s), a separate sequence waits 1 s, then eases the
					// camera back to the icon at index 9 over 1 s.
					DOTween.Sequence()
						.SetDelay(1f)
						.Append(mapCamera.transform.DOMove(new Vector3(levelIconList[9].transform.position.x, levelIconList[9].transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), 1f).SetEase(Ease.InOutSine));
				});

			DOTween.Sequence()
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[0].transform.position.x
																	, lLevelIconNext[0].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[1].transform.position.x
																	, lLevelIconNext[1].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[2].transform.position.x
																	, lLevelIconNext[2].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[3].transform.position.x
																	, lLevelIconNext[3].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.Append(mapCamera.canvas.transform.DOMove(new Vector3(lLevelIconNext[4].transform.position.x
																	, lLevelIconNext[4].transform.position.y + Camera.main.orthographicSize * 0.15f
																	, mapCamera.canvas.transform.position.z), speed).SetEase(easetween))
				.AppendCallback(() => {
					// The canvas does the same and then shows the shroud before level 11. The
					// passed callback runs as soon as the shroud is created, not when the shroud's
					// own callback fires.
					DOTween.Sequence()
						.SetDelay(1f)
						.Append(mapCamera.canvas.transform.DOMove(new Vector3(levelIconList[9].transform.position.x
																			, levelIconList[9].transform.position.y + Camera.main.orthographicSize * 0.15f
																			, mapCamera.canvas.transform.position.z), 1f).SetEase(Ease.InOutSine))
						.AppendCallback(()=> {
							GameObject gTutorialShroud = Instantiate(Resources.Load(Path.Combine("prefab", "tutorial-shroud-before-level-11")), mapMenuView.transform.parent) as GameObject;
							gTutorialShroud.transform.position = gTutorialShroud.transform.position - new Vector3(0f, Camera.main.orthographicSize * 0.15f);
							TutorialShroudMap tutorialShroudMap = gTutorialShroud.GetComponent<TutorialShroudMap>();
							tutorialShroudMap.SetCallBack(()=>{
								AnimatePlayerMarker();
							});
							if (callback != null)
							{
								callback();
							}
						});
				});
		}
	}

	/// <summary>
	/// NONE hides the marker under this view and refreshes its picture. For a real level it is
	/// shown under Content and laid out on that icon. autoFocus zooms to the minimum size before
	/// the clamped jump and reports the new position to om.
	/// </summary>
	public void PlacePlayerMarker(LevelNumber levelNumber, bool autoFocus = false)
	{
		if (levelNumber == LevelNumber.NONE && playerMarker != null && playerMarker.gameObject != null)
		{
			playerMarker.SetActive(false, transform);
			playerMarker.UpdateProfilePicture();
		}
		
		if (Content != null)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			foreach (LevelIconView levelIcon in levelIconList)
			{
				if ((LevelNumber)levelIcon.levelNumber == levelNumber)
				{
					playerMarker.SetActive(true, Content.transform);
					playerMarker.Layout(levelIcon.transform);
					if (autoFocus)
					{
						mapCamera.cameraCenterPos = Content.transform.position;
						mapCamera.SetSize(ViewConstant.MAP_CAMERA_MIN_SIZE);
						mapCamera.SetPositionWithClamping(new Vector3(levelIcon.transform.position.x, levelIcon.transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH));
						mapCamera.om.CameraPositionChanged(mapCamera.transform.position);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// An instant, clamped jump, unlike the 1 s tweens in AnimateCamera.
	/// </summary>
	public void SetCameraFocusOnLevel(LevelNumber levelNumber)
	{
		if (Content)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			foreach (LevelIconView levelIcon in levelIconList)
			{
				Vector3 pos = levelIcon.transform.position;
				if ((LevelNumber)levelIcon.levelNumber == levelNumber)
				{
					mapCamera.SetPositionWithClamping(new Vector3(pos.x, pos.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Walks the player marker to the icon of player.LevelNumber while input is blocked, with
	/// camera and canvas easing there over 1 s. For Level02, the tutorial circle appears where the
	/// walk ends and input is released when the canvas arrives. For later levels, the level detail
	/// popup opens after a delay and releases input.
	/// </summary>
	public void AnimatePlayerMarker()
	{
		if (Content)
		{
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			foreach (LevelIconView levelIcon in levelIconList)
			{
				// Captured before the match check so the closures below keep this icon's position.
				Vector3 levelIconPos = levelIcon.transform.position;
				if ((LevelNumber)levelIcon.levelNumber == player.LevelNumber)
				{
					playerMarker.SetActive(true, transform);
					playerMarker.PlayMoving(levelIcon.transform, () => {
						if (levelIcon.LevelNumber == LevelNumber.Level02)
						{
							tutorialShroudCircle.gameObject.SetActive(true);
							tutorialShroudCircle.SetCirclePosition(new Vector2(levelIconPos.x, levelIconPos.y+0.45f));
						}
					});

					BlockInput();
					
					DOTween.Sequence()
						.Append(mapCamera.transform.DOMove(new Vector3(levelIconPos.x, levelIconPos.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH), 1f).SetEase(Ease.InOutSine));
					
					DOTween.Sequence()
						.Append(mapCamera.canvas.transform.DOMove(new Vector3(levelIconPos.x
																			, levelIconPos.y + Camera.main.orthographicSize * 0.15f
																			, mapCamera.canvas.transform.position.z), 1f).SetEase(Ease.InOutSine))
						.AppendCallback(() => {
							if (levelIcon.LevelNumber > LevelNumber.Level02)
							{
								// Invoke goes by method name as a string, so renaming
								// ShowLevelDetail stops this call without a compile error.
								Invoke("ShowLevelDetail", ViewConstant.LEVEL_DETAIL_AUTO_POPUP_DELAY);
							}
							else if (levelIcon.LevelNumber == LevelNumber.Level02)
							{
								UnblockInput();
							}
						});
					break;
				}
			}
		}
	}

	/// <summary>
	/// Opens the level detail popup and releases the input block set by AnimatePlayerMarker.
	/// </summary>
	void ShowLevelDetail()
	{
		popupCommand.Execute(PopupType.LEVEL_DETAIL);
		UnblockInput();
	}

	/// <summary>
	/// Coroutine that replaces the map. It shows the loading indicator, drops the old Content,
	/// unloads unused assets, then loads the new prefab asynchronously. For any island after the
	/// first, the indicator stays up at least 1 s: a 0.3 s load adds a 0.7 s wait.
	/// </summary>
	public IEnumerator CreateNewMap(IPlayer player, bool autoFocus = false)
	{
		gLoading.SetActive(true);
		float startedTime = Time.time;
		if (Content)
		{
			// Destroying first lets the unload below treat the old map's assets as unused.
			Destroy(Content);
		}
		yield return Resources.UnloadUnusedAssets();
    	// MapNumber is an enum, so ToString gives its member name; Stage02 loads
    	// "prefab/level-map/map-Stage02".
    	string strMap = string.Format("prefab/level-map/map-{0}", player.MapNumber.ToString());
		ResourceRequest request = Resources.LoadAsync<GameObject>(strMap);
		yield return request;
		if ((int)player.PrevMapNumber > 0 && Time.time - startedTime < 1f)
		{
			yield return new WaitForSeconds(1f - (Time.time - startedTime));
		}
		GameObject prefabMap = request.asset as GameObject;
		Content = GameObject.Instantiate(prefabMap, transform);

        // Islands sit in a row along x, ISLAND_DISTANCE apart: map 1 at x 0, map 3 at twice that
        // distance.
        Content.transform.position = new Vector3(ViewConstant.ISLAND_DISTANCE * ((int)player.MapNumber-1), 0);
		// Icons must get their child views from the new prefab before markers and quest coins can
		// use them.
		CreateLevelIcons();
		gLoading.SetActive(false);
		PlacePlayerMarker(player.LevelNumber, autoFocus);
		// While fewer than 10 levels have scores, the hunter marker waits at level 10.
		if (player.GetScoreList().Count < 10)
		{
        	PlaceHunterMarker(LevelNumber.Level10);
		}
		// GetIslands is indexed by MapNumber minus one, so map numbers start at 1.
		mapMenuView.SetIslandTitleText(player.GetIslands()[(int)player.MapNumber-1].Data.fullName);
		mapMenuView.UpdateButtons(player.MapNumber);
		mapCamera.SetCurrentMapNumber(player.MapNumber);
		if (player.MapNumber == MapNumber.Stage02 && player.GetScoreList().Count < ViewConstant.TURTLE_HELP_LEVEL)
		{
			// Fixed local position and 0.1 scale under Content, so the turtle moves with the
			// island.
			mapTurtle = GameObject.Instantiate(Resources.Load<GameObject>("prefab/level-map/map-turtle"), Content.transform).GetComponent<MapTurtle>();
			mapTurtle.transform.localScale = Vector3.one*0.1f;
			mapTurtle.transform.localPosition = new Vector3(-1.246f, -7.383f);
		}
		islandMapSubject.SetState(IslandMapSubject.State.NEW_ISLAND_LOADED);
	}

	/// <summary>
	/// Hides both markers before the camera leaves, so neither stays on the old island during the
	/// transition.
	/// </summary>
	public IEnumerator FlyOut(IPlayer player)
	{
		PlacePlayerMarker(LevelNumber.NONE, false);
		PlaceHunterMarker(LevelNumber.NONE, false);
		yield return StartCoroutine(mapCamera.DismissIsland(player));
	}

    /// <summary>
    /// Friend markers are added only after the camera has arrived, using the manager's current
    /// friend list.
    /// </summary>
    public IEnumerator FlyIn(IPlayer player)
    {
        yield return StartCoroutine(mapCamera.ShowIsland(player, Content));
		AddFriendMarkers();
	}

	protected override void Start() 
	{
		base.Start();
		islandLoadCommand.Attach(this);
		levelLoadCommand.Attach(this);
		levelOpenCommand.Attach(this);
	}

	protected override void OnDestroy()
	{
		islandLoadCommand.Detach(this);
		levelLoadCommand.Detach(this);
		levelOpenCommand.Detach(this);
		base.OnDestroy();
	}
	
	/// <summary>
	/// Subjects are matched by reference. Island and level loads act only on SUCCEED, while any
	/// notification from levelOpenCommand removes the tutorial circle.
	/// </summary>
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == islandLoadCommand && islandLoadCommand.GetResult() == LevelMapCommandAbstract.Result.SUCCEED)
		{
			AnimateIslandLoading();
		}
		else if (theChangedSubject == levelOpenCommand)
		{
			OnLevelOpen();
		}
		else if (theChangedSubject == levelLoadCommand && levelLoadCommand.GetResult() == LevelMapCommandAbstract.Result.SUCCEED)
		{
			// Moves the marker without autoFocus, so the camera stays where it is.
			PlacePlayerMarker(levelLoadCommand.GetLevelNumber());
		}
	}

	/// <summary>
	/// A null Content means no island exists yet, so the first one is built without the fly-out.
	/// </summary>
	private void AnimateIslandLoading()
	{
		if (Content != null)
		{
			StartCoroutine(AnimateIslands());
		}
		else
		{
			StartCoroutine(CreateFirstIsland());
		}
	}

	/// <summary>
	/// Input stays blocked from fly-out to fly-in. FlyOut and FlyIn are started by name, so a
	/// rename breaks these calls at run time only.
	/// </summary>
	IEnumerator AnimateIslands()
	{
		BlockInput();
		yield return StartCoroutine("FlyOut", player);
		yield return StartCoroutine(CreateNewMap(player));
		yield return StartCoroutine("FlyIn", player);
		UnblockInput();
	}

	/// <summary>
	/// Uses the overlay alone, without marking MainCamera busy. The map is built with autoFocus,
	/// and firstMapCreatedCommand runs only after it is ready.
	/// </summary>
	IEnumerator CreateFirstIsland()
	{
		gInputBlocker.SetActive(true);
		yield return StartCoroutine(CreateNewMap(player, true));
		gInputBlocker.SetActive(false);
		firstMapCreatedCommand.Execute();
	}
	
	void OnLevelOpen()
	{
		// Only an active circle is destroyed; after that, Unity's null check on the reference
		// fails, so later calls skip it.
		if (tutorialShroudCircle && tutorialShroudCircle.gameObject.activeSelf)
		{
			Destroy(tutorialShroudCircle.gameObject);
		}
	}
	
	/// <summary>
	/// Needs a MainCamera component on Camera.main; it is marked busy as well as covered by the
	/// overlay.
	/// </summary>
	public void BlockInput()
	{
		gInputBlocker.SetActive(true);
		Camera.main.GetComponent<MainCamera>().SetBusy(true);
	}

	public void UnblockInput()
	{
		gInputBlocker.SetActive(false);
		Camera.main.GetComponent<MainCamera>().SetBusy(false);
	}

	public void UpdatePlayerProfilePicture()
	{
		if (playerMarker != null)
		{
			playerMarker.UpdateProfilePicture();
		}
	}

	/// <summary>
	/// With no list given, it uses the manager's friends. AddFriendMarker skips friends who already
	/// have a marker, so calling this again adds only the missing ones.
	/// </summary>
	public void AddFriendMarkers(List<FacebookFriend> facebookFriends = null)
	{
		if (Content)
		{
			if (facebookFriends == null)
			{
				facebookFriends = facebookManager.GetFacebookFriends();
			}
			for (int index = 0; index < facebookFriends.Count; ++index)
			{
				AddFriendMarker(facebookFriends[index]);
			}
		}
	}

	/// <summary>
	/// Returns the existing marker for a known Facebook ID. Otherwise it places a new one on the
	/// icon one level past the friend's highest level: highest 7 puts it on icon 8. It returns null
	/// if there is no Content or no such icon on this island.
	/// </summary>
	public PlayerFriendMarker AddFriendMarker(FacebookFriend facebookFriend)
	{
		if (Content)
		{
			//The same friend, do not add.
			PlayerFriendMarker[] friendMarkers = Content.GetComponentsInChildren<PlayerFriendMarker>();
			foreach (PlayerFriendMarker friendMarker in friendMarkers)
			{
				if (friendMarker.GetFacebookID() == facebookFriend.GetFacebookID())
				{
					return friendMarker;
				}
			}
			LevelIconView[] levelIconList = Content.GetComponentsInChildren<LevelIconView>();
			foreach (LevelIconView levelIcon in levelIconList)
			{
				if (levelIcon.levelNumber == (int)facebookFriend.GetHighestLevel() + 1)
				{
					// Created beside the icon, then moved under Content at 0.45 of the icon's
					// scale, taking its local position with the marker's offset added in world
					// space.
					PlayerFriendMarker playerFriendMarker = GameObject.Instantiate(prefabPlayerFriendMarker, levelIcon.transform.parent)
						.GetComponent<PlayerFriendMarker>();
					playerFriendMarker.gameObject.SetActive(true);
					playerFriendMarker.transform.SetParent(Content.transform);
					playerFriendMarker.transform.localScale = levelIcon.transform.localScale
							* 0.45f;

					playerFriendMarker.transform.localPosition = levelIcon.transform.localPosition;
					playerFriendMarker.transform.position += playerFriendMarker.offset;

		            playerFriendMarker.SetProfilePicture(facebookFriend.GetProfilePicture());
					playerFriendMarker.SetFacebookID(facebookFriend.GetFacebookID());
					return playerFriendMarker;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each marker takes the picture of the first friend with the same ID; markers with no match
	/// keep their picture.
	/// </summary>
	public void UpdateFriendProfilePictures(List<FacebookFriend> facebookFriends)
	{
		if (Content)
		{
			PlayerFriendMarker[] friendMarkers = Content.GetComponentsInChildren<PlayerFriendMarker>();
			foreach(PlayerFriendMarker friendMarker in friendMarkers)
			{
				for (int i = 0; i < facebookFriends.Count; ++i)
				{
					if (friendMarker.GetFacebookID() == facebookFriends[i].GetFacebookID())
					{
						friendMarker.SetProfilePicture(facebookFriends[i].GetProfilePicture());
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while no map is loaded. Otherwise it destroys every friend marker on the island
	/// and resets the player's own picture.
	/// </summary>
	public void SignOutFacebook()
	{
		if (Content)
		{
			PlayerFriendMarker[] friendMarkers = Content.GetComponentsInChildren<PlayerFriendMarker>();
			foreach (PlayerFriendMarker friendMarker in friendMarkers)
			{
				Destroy(friendMarker.gameObject);
			}
			playerMarker.ResetProfilePicture();
		}
	}
}
