/*
 * Opens popups. Execute picks the final popup type. fetchPopup loads the prefab through
 * PopupPrefabProvider, instantiates it under the context view's Canvas child and initialises it.
 * Execute then sets the popup's depth, passes player data to the matching Show method and pushes
 * the view onto the shared injected stack that PopupDismissCommand pops. The stack's count drives
 * the depth, so stacked popups are offset from one another. Subclasses reuse fetchPopup and the
 * same depth formula.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupCommand : ObservationSubject
{
	[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
	public GameObject contextView { get; set; }

	[Inject]
	public IPlayer player { get; set; }

	[Inject]
	public PopupPrefabProvider popupPrefabProvider { get; set; }

	[Inject]
	public PlayerLevelProgress playerLevelProgress { get; set; }

	[Inject]
	public PlayerLifeTimer playerLifeTimer { get; set; }

	[Inject]
	public PlayerGems playerGems { get; set; }

	[Inject]
	public Stack<PopupView> popups { get; set; }

	[Inject]
	public LevelEscapeCommand levelEscapeCommand { get; set; }

	public void Execute(PopupType popupType)
	{
		// The level detail and level completed popups switch to their hard variants when the
		// current level's difficulty is above NORMAL.
		if (popupType == PopupType.LEVEL_DETAIL && player.GetLevelDifficulty(player.LevelNumber) > LevelDifficulty.NORMAL)
		{
			popupType = PopupType.LEVEL_DETAIL_HARD;
		}
		if (popupType == PopupType.LEVEL_COMPLETED && player.GetLevelDifficulty(player.LevelNumber) > LevelDifficulty.NORMAL)
		{
			popupType = PopupType.LEVEL_COMPLETED_HARD;
		}

		PopupView popupView = fetchPopup(popupType).GetComponent<PopupView>();

		if (popupView)
		{
			// Each open popup shifts z by 0.1, so with two already stacked, z becomes POPUP_DEPTH
			// - 0.2.
			popupView.transform.localPosition = new Vector3(popupView.transform.localPosition.x, popupView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

			// The first matching is-check wins, so a view that derives from a type earlier in this
			// chain takes that earlier branch.
			if (popupView is LevelDetailView)
			{
				(popupView as LevelDetailView).Show(player);
				player.RefreshBoosterAssets();
			}
			else if (popupView is LevelFailedView)
			{
				levelEscapeCommand.Execute();
				(popupView as LevelFailedView).Show(player.LevelNumber, player.Life);
			}
			else if (popupView is LevelCompletedView)
			{
				// Stored score and stars only ever rise. The old score is captured before the
				// update and passed to Show, so an old 900 and a last score of 1200 store 1200 and
				// show with 900.
				int oldScore = player.GetScore(player.LevelNumber);
				if (player.LastPlayedScore > oldScore)
				{
					player.SetScore(player.LevelNumber, player.LastPlayedScore);
				}

				int oldStars = player.GetStars(player.LevelNumber);
				if (player.LastPlayedStars > oldStars)
				{
					player.SetStars(player.LevelNumber, player.LastPlayedStars);
				}

				(popupView as LevelCompletedView).Show(player, oldScore);
			}
			else if (popupView is BirdpediaView)
			{
				(popupView as BirdpediaView).Show(player);
			}
			else if (popupView is BirdpediaDetailView)
			{
				(popupView as BirdpediaDetailView).Show(BirdpediaView.birdData);
			}
			else if (popupView is OutOfMovesView)
			{
				// The offered move count doubles with each extraMovesCount: 0 gives 30, 1 gives 60
				// and 2 gives 120.
				playerGems.SetAmount(player.Gem, false);
				(popupView as OutOfMovesView).Show(30 * (int)Mathf.Pow(2f, (float)player.extraMovesCount));
			}
			else if (popupView is GemShopView)
			{
				(popupView as GemShopView).Show(player.Gem);
			}
			else if (popupView is LifeShopView)
			{
				(popupView as LifeShopView).Show(Mathf.Max(5 - player.Life, 0));
			}
			else if (popupView is PreBoosterShopView)
			{
				(popupView as PreBoosterShopView).Show(BoosterShopView.boosterType);
			}
			else if (popupView is BoosterShopView)
			{
				playerGems.SetAmount(player.Gem, false);
				(popupView as BoosterShopView).Show();
			}
			else if (popupView is DailyBonusView)
			{
				(popupView as DailyBonusView).Show(player);
			}
			else if (popupView is CoinQuestInfoView)
			{
				// Counts the true entries in the coin quest's collect flags.
				int collectedCount = 0;
				for (int i = 0; i < player.coinQuest.collects.Count; i++)
				{
					if (player.coinQuest.collects[i])
					{
						collectedCount++;
					}
				}

				(popupView as CoinQuestInfoView).Show(collectedCount);
			}
			else if (popupView is CoinPotView)
			{
				(popupView as CoinPotView).Show(player);
			}
			else
			{
				popupView.Show();
			}
		}

		popups.Push(popupView);
	}

	protected GameObject fetchPopup(PopupType type)
	{
		// The instance is named after the enum value, and init runs before the caller's Show.
		GameObject popupPrefab = popupPrefabProvider.fetch(type);
		Transform canvasTransform1 = contextView.transform.Find("Canvas");
		GameObject _popupView = UnityEngine.Object.Instantiate(popupPrefab, canvasTransform1);

		if (_popupView != null)
		{
			_popupView.name = type.ToString();
			PopupView popupView = _popupView.GetComponent<PopupView>();

			if (popupView != null)
			{
				popupView.init();
			}
		}

		return _popupView;
	}
}
