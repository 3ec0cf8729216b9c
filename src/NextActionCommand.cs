/*
 * Runs a frame after the level-map scene becomes active, called from LevelMapRoot's coroutine.
 * Execute blocks map input, shows the gem count, restarts the life timer and, after a beaten
 * level, records pending work: checkCoinQuest holds a coin quest index to collect, while
 * checkLevelProgress and lastLevelStars mark that the newest level was just cleared. NextAction
 * then consumes this one step per call. It collects a coin first, setting itself as
 * islandMapSubject.callback to run again, then advances the level, moves to the next island or
 * chooses a tutorial or popup. With nothing pending the map state goes to NONE.
 */
using DG.Tweening;
using System;
using UnityEngine;

public sealed class NextActionCommand : LevelMapCoroutineAbstract
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public PlayerLevelProgress playerLevelProgress { get; set; }
    [Inject] public TutorialSubject tutorialSubject { get; set; }
    [Inject] public IslandMapSubject islandMapSubject { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject] public IslandLoadCommand islandLoadCommand { get; set; }
	[Inject] public PlayerGems playerGems { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public QuestManager questManager { get; set; }
    [Inject] public FacebookManager facebookManager { get; set; }

    /// <summary>
    /// Set when the newest level was just cleared; it is cleared again only when the delayed
    /// progress step fires.
    /// </summary>
    private bool checkLevelProgress;
    private int lastLevelStars;
    /// <summary>
    /// -1 means no coin collect is pending.
    /// </summary>
    private int checkCoinQuest = -1;

    public void Execute()
    {
        islandMapSubject.SetState(IslandMapSubject.State.BLOCK_INPUT);

        playerGems.SetAmount(player.Gem, false);

        // Unlimited lives are ticked with int.MaxValue from the unlimited start time; otherwise
        // the timer uses the real life count and the time of the last life increase.
        if(player.IsLifeUnlimited)
        {
            playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);
        }
        else
        {
            playerLifeTimer.Tick(player.Life, player.LifeLastIncreasedTime);
        }

        if (player.SuccessfullyBeatLastLevel)
        {
            playerLevelProgress.SetState(PlayerLevelProgress.State.CHANGE);

            // Only the coin quest set to the current level counts, and only right after clearing
            // the newest level: the last played level has a positive score and the one after it a
            // negative score. With no break, the last matching uncollected index wins.
            if (player.coinQuest.status == CoinQuestStatus.AVAILABLE)
            {
                for(int i = 0; i < player.coinQuest.collects.Count; i++)
                {
                    if(player.LevelNumber == player.coinQuest.levels[i] && player.GetIslands().Count > 0 && player.GetScore(player.LastPlayedLevelNumber + 1) < 0 && player.GetScore(player.LastPlayedLevelNumber) > 0 && !player.coinQuest.collects[i])
                    {
                        checkCoinQuest = i;
                    }
                }
            }

            //because nextactioncommand is triggered multiple times, so we have to restrict the case to be JUST finished the current last level to give quests (if any)
            if (player.GetIslands().Count > 0 && player.GetScore(player.LastPlayedLevelNumber + 1) < 0 && player.GetScore(player.LastPlayedLevelNumber) > 0)
            {
                checkLevelProgress = true;
                lastLevelStars = player.GetStars(player.LastPlayedLevelNumber);
                questManager.UpdatePlayerLevel(player.LastPlayedLevelNumber);
            }

            // Unlike UpdatePlayerLevel, this runs for every beaten level, replays of older levels
            // included.
            questManager.HasBeatLevel(player.LastPlayedLevelNumber);
        }

        // Quest displays refresh on every call, whether or not a level was beaten.
        islandMapSubject.SetState(IslandMapSubject.State.QUEST_UPDATE);
        
        islandMapSubject.SetState(IslandMapSubject.State.QUEST_NOTIFICATION_UPDATE);

        if(facebookManager.IsLoggedIn())
        {
            // The message badge refreshes from the callback, so it can come after NextAction has
            // run.
            facebookManager.GetAppRequests(() => {
                islandMapSubject.SetState(IslandMapSubject.State.MESSAGE_NOTIFICATION_UPDATE);
            });
        }
        

        NextAction();
    }

    private void NextAction()
    {
		// A coin collect goes first. The entry is marked collected, checkCoinQuest returns to -1
		// and NextAction becomes the map callback, so the re-entry falls through to the
		// level-progress branch.
		if (checkCoinQuest >= 0)
        {
            player.coinQuest.collects[checkCoinQuest] = true;
            islandMapSubject.SetState(IslandMapSubject.State.COLLECT_COIN);
            islandMapSubject.callback = NextAction;
            checkCoinQuest = -1;
        }
        else if (checkLevelProgress)
        {
            // The delay is 0.75 seconds per star of the cleared level: 3 stars waits 2.25 seconds,
            // and 0 stars adds no delay.
            DOTween.Sequence().SetDelay(0.75f * lastLevelStars).AppendCallback(() =>
            {
                checkLevelProgress = false;
                        // Islands are indexed by MapNumber − 1, so map 1 reads entry 0. Finishing
                        // an island's EndingLevel moves to the next island, unless MapNumber
                        // already equals the island count, in which case the map state just goes
                        // to NONE.
                        if (player.LastPlayedLevelNumber == (LevelNumber)player.GetIslands()[(int)player.MapNumber - 1].EndingLevel)
                        {
                            if ((int)player.MapNumber < player.GetIslands().Count)
                            {
                                // The level is advanced before the island load, which follows
                                // after a further one-second delay.
                                player.LevelNumber = player.LastPlayedLevelNumber + 1;
                                DOTween.Sequence().SetDelay(1f).AppendCallback(() =>
                                {
                                    islandLoadCommand.Execute(player.MapNumber + 1);
                                });
                            }
                            else
                            {
                                islandMapSubject.SetState(IslandMapSubject.State.NONE);
                            }
                        }
                        else
                        {
                            // Otherwise the level advances by one, and the new level picks at most
                            // one follow-up: a tutorial state, a popup or NONE.
                            player.LevelNumber = player.LevelNumber + 1;

                            if (player.LevelNumber == LevelNumber.Level2)
                            {
                                // Each of these tutorials is flagged viewed as soon as it is
                                // triggered, so reaching the level again sets NONE.
                                if (!player.IsTutorialViewed(player.LevelNumber - 10000))
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.AFTER_LEVEL_1);
                                    player.SetTutorialViewed(player.LevelNumber - 10000);
                                }
                                else
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                            }
                            else if (player.LevelNumber == LevelNumber.Level6)
                            {
                                if (!player.IsTutorialViewed(player.LevelNumber - 10000))
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.QUEST);
                                    player.SetTutorialViewed(player.LevelNumber - 10000);
                                }
                                else
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                            }
                            else if (player.LevelNumber == LevelNumber.Level11)
                            {
                                if (!player.IsTutorialViewed(player.LevelNumber - 10000))
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.AFTER_LEVEL_10);
                                    player.SetTutorialViewed(player.LevelNumber - 10000);
                                }
                                else
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                            }
                            else if (player.LevelNumber == LevelNumber.Level26)
                            {
                                // Level 26 keeps no viewed flag, so without native review support
                                // the rate-us popup opens each time this branch runs, and the
                                // tutorial state is left unchanged.
                                if (Utils.SupportsNativeReview())
                                {
                                    // Native iOS review is displayed elsewhere.
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                                else
                                {
                                    popupCommand.Execute(PopupType.RATE_US);
                                }
                            }
                            else if (player.LevelNumber == LevelNumber.Level17)
                            {
                                if (!player.IsTutorialViewed(player.LevelNumber - 10000))
                                {
                                    // Level 17 uses the tutorial-viewed flag to show the
                                    // notification popup once; the tutorial state isn't set then.
                                    popupCommand.Execute(PopupType.ENABLE_NOTIFICATION);
                                    player.SetTutorialViewed(player.LevelNumber - 10000);
                                }
                                else
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                            }
                            else if (player.LevelNumber == LevelNumber.Level18)
                            {
                                if (!player.IsTutorialViewed(player.LevelNumber - 10000))
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.AFTER_LEVEL_17);
                                    player.SetTutorialViewed(player.LevelNumber - 10000);
                                }
                                else
                                {
                                    tutorialSubject.SetState(TutorialSubject.State.NONE);
                                }
                            }
                            else if (JustPassedBirdRescueLevel())
                            {
                                tutorialSubject.SetState(TutorialSubject.State.AFTER_BIRD_RESCUE_LEVEL);
                            }
                            else if (player.LevelNumber == LevelNumber.Level9)
                            {
                                tutorialSubject.SetState(TutorialSubject.State.AFTER_COIN_POT_LEVEL);
                            }
                            else
                            {
                                tutorialSubject.SetState(TutorialSubject.State.NONE);
                            }
                        }
            });
        }
        else
        {
            islandMapSubject.SetState(IslandMapSubject.State.NONE);
        }
    }

    /// <summary>
    /// True when the current level's value is one above any entry in
    /// ViewConstant.BIRD_RESCUE_LEVELS, that is, just after a rescue level; an empty array gives
    /// false.
    /// </summary>
    private bool JustPassedBirdRescueLevel()
	{
		for (int i = 0; i < ViewConstant.BIRD_RESCUE_LEVELS.Length; i++)
		{
			if (player.LevelNumber == (LevelNumber)(ViewConstant.BIRD_RESCUE_LEVELS[i] + 1))
			{
				return true;
			}
		}

		return false;
	}
}
