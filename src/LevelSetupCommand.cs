/*
 * Runs the start of a level as a coroutine: it logs analytics, sends the objective, move count,
 * hand boosters and grid to the view, hides the loading screen, applies the player's chosen
 * pre-level boosters, queues any one-time tutorial and finally executes the grid-complete command.
 * Execute only starts the coroutine, so every step after the first yield happens on a later frame.
 * The three apply routines each remove their own type from the player's pre-level list and consume
 * one booster asset, and setup waits until that list is empty. Tutorials read on-screen positions
 * of grid elements and UI views, so they rely on the grid having been sent to the view earlier in
 * the same routine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Command whose injected collaborators are used only inside the setup coroutine and the tutorial
/// builder below; nothing here is read before Execute is called.
/// </summary>
public sealed class LevelSetupCommand : MatchGameCommand
{
    /// <summary>
    /// Converted to objective data for the view once per setup, together with the map number and
    /// level config.
    /// </summary>
    [Inject]
	public LevelObjectiveInterface levelObjective { get; set; }

    /// <summary>
    /// Builds the stripe and super-color elements that pre-level boosters drop onto the grid.
    /// </summary>
    [Inject]
    public ElementCreator elementCreator { get; set; }

    /// <summary>
    /// Executed as the very last step of setup, after boosters and tutorials are done.
    /// </summary>
    [Inject]
    public GridCompleteCommand gridCompleteCommand { get; set; }

    /// <summary>
    /// Enumerated once so the view can create a hand-booster entry for every asset with its amount.
    /// </summary>
    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    [Inject]
    public LevelConfig levelConfig { get; set; }

    /// <summary>
    /// Told to hide the loading screen once the level view has been filled, before any booster
    /// animation plays.
    /// </summary>
    [Inject]
    public LoadingViewSubject loadingViewSubject { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    /// <summary>
    /// Used to persist player data right after a tutorial grants free hand boosters.
    /// </summary>
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    /// <summary>
    /// A single instance reused for every replacement, so setReplacement must be called before each
    /// Execute.
    /// </summary>
    [Inject]
    public ElementReplaceCommand elementReplaceCommand { get; set; }

    /// <summary>
    /// Returns immediately; callers cannot assume the level is set up when Execute returns, since
    /// the work continues over several frames.
    /// </summary>
    override public void Execute()
	{
        StartCoroutine(routine());
	}

    IEnumerator routine()
    {
        // The level enum is logged as its integer value.
        statsManager.logLevelStart((int)player.LevelNumber);

        // Conversion events exist only for levels 1, 3, 4, 5 and 6; any other level, level 2
        // included, logs only the start event above.
        if (player.LevelNumber == LevelNumber.LEVEL_1)
        {
            statsManager.logConversion(StatsManager.StatsConversions.START_LEVEL_1);
        } else
        {
            if (player.LevelNumber == LevelNumber.LEVEL_3)
            {
                statsManager.logConversion(StatsManager.StatsConversions.START_LEVEL_3);
            }
            else if (player.LevelNumber == LevelNumber.LEVEL_4)
            {
                statsManager.logConversion(StatsManager.StatsConversions.START_LEVEL_4);
            }
            else if (player.LevelNumber == LevelNumber.LEVEL_5)
            {
                statsManager.logConversion(StatsManager.StatsConversions.START_LEVEL_5);
            }
            else if (player.LevelNumber == LevelNumber.LEVEL_6)
            {
                statsManager.logConversion(StatsManager.StatsConversions.START_LEVEL_6);
            }
        }        

        // The view is initialized for the map before the objective is created, and the objective
        // call receives the same map number.
        viewInterface.onLevelInitialized(player.MapNumber);
        viewInterface.onObjectiveCreated(levelObjective.ToLevelObjectiveData(), player.MapNumber, levelConfig);

        // Per-level counters are reset here so values from a previous level do not carry over.
        player.turnAttemptCount = 0;
        player.extraMovesCount = 0;

        // Shows the base move count; a pre-level extra-moves booster raises it later, one step at
        // a time.
        viewInterface.onPlayerMovesChanged(player.Moves);

        foreach (HandBoosterAsset asset in handBoosterAssets.Values)
        {
            viewInterface.handBoosterCreated(asset.HandBoosterType, asset.Amount);
        }

        // The grid must reach the view before CheckTutorials, which looks up view objects for grid
        // tokens.
        viewInterface.onGridInitialized(grid.toGridData());

        // Hiding the loading screen before the pause lets the player watch the pre-level boosters
        // being applied.
        loadingViewSubject.SetState(LoadingViewSubject.State.HIDE);

        // A short pause of 0.2 seconds before boosters, giving the revealed board a moment on
        // screen.
        yield return new WaitForSeconds(.2f);

        // The wait below only ends because this list shrinks as types are removed, so it is
        // expected to reflect the player's own list rather than a separate copy.
        var preLevelBoosters = player.GetPreLevelBoosterList();
        if (preLevelBoosters.Count > 0)
        {
            // Yielding on the started coroutine suspends setup until every chosen booster has
            // finished applying.
            yield return StartCoroutine(applyPrelevelBoosters(preLevelBoosters));
            // Types whose routine did not run (no replaceable elements, or an unhandled type) are
            // dropped from the list without being consumed.
            foreach (BoosterType remainingType in preLevelBoosters.ToList())
            {
                // The loop walks a ToList snapshot, so removing types from the player's list here
                // cannot disturb the enumeration.
                player.RemoveFromPreLevelBoosterList(remainingType);
            }
            // Waits until the pre-level booster list is empty. Each apply routine removes its own
            // type, and any type left over is removed just above.
            yield return new WaitWhile(() => preLevelBoosters.Count > 0);
            // Another 0.2-second pause lets the last booster replacement settle before tutorials
            // are built.
            yield return new WaitForSeconds(.2f);
        }

        // Runs only after pre-level boosters are finished, so the tutorial reads element positions
        // from the board as the boosters left it.
        CheckTutorials(player.LevelNumber);

        // Called directly on the injected command once setup and tutorial queuing are complete.
        gridCompleteCommand.Execute();
	}

    /// <summary>
    /// Adds five moves, one every 0.3 seconds, updating the view after each; for example 20 moves
    /// become 21, 22, 23, 24 and 25 over 1.5 seconds. One booster asset is consumed per use, not
    /// per move.
    /// </summary>
    IEnumerator applyPrelevelExtraMoves()
    {
        for (int i = 0; i < 5; i++)
        {
            // Waiting before each increment makes each added move a separate visible change.
            yield return new WaitForSeconds(0.3f);
            // Pre-increment stores the new count on the player and passes that same new value to
            // the view.
            viewInterface.onPlayerMovesChanged(++player.Moves);
        }
        // Removing the type is what lets the setup routine's WaitWhile finish; the asset is then
        // decreased by one.
        player.RemoveFromPreLevelBoosterList(BoosterType.PRE_LEVEL_EXTRA_MOVES);
        player.DecreaseBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES);
    }

    /// <summary>
    /// Tries three times to turn a random replaceable element into a random stripe booster. Draws
    /// are independent, so the same element can be picked more than once, and the list is not
    /// updated after each replacement.
    /// </summary>
    IEnumerator applyPrelevelStripeBoosters(ElementList elementGroup)
    {
        for (int i = 0; i < 3; i++)
        {
            // Integer Random.Range excludes its upper bound, so with 10 elements the index is 0 to
            // 9; the caller guarantees Count is above zero.
            int elementIndex = UnityEngine.Random.Range(0, elementGroup.Count);
            IElement element = elementGroup.ElementAt(elementIndex);
            // A null entry or a null booster skips this attempt while still counting it, so fewer
            // than three boosters can be placed.
            if (element != null)
            {

                IElement booster = elementCreator.createRandomStripeBooster();
                if (booster != null)
                {
                    // The delay happens only when a replacement is about to occur, pacing the
                    // visible swaps 0.3 seconds apart.
                    yield return new WaitForSeconds(0.3f);
                    elementReplaceCommand.setReplacement(element, booster, true);
                    elementReplaceCommand.Execute();
                }
            }
        }
        // Removal and asset consumption happen after the loop, whatever number of boosters was
        // actually placed.
        player.RemoveFromPreLevelBoosterList(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
        player.DecreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
    }

    /// <summary>
    /// Same pattern as the stripe routine but with two attempts, each placing a super-color booster
    /// on a randomly chosen replaceable element.
    /// </summary>
    IEnumerator applyPrelevelSuperColorBoosters(ElementList elementGroup)
    {
        for (int i = 0; i < 2; i++)
        {
            int elementIndex = UnityEngine.Random.Range(0, elementGroup.Count);
            IElement element = elementGroup.ElementAt(elementIndex);
            if (element != null)
            {
                // Built by booster type rather than at random, unlike the stripe case.
                IElement booster = elementCreator.createBooster(BoosterType.SUPER_COLOR);
                if (booster != null)
                {
                    yield return new WaitForSeconds(0.3f);
                    elementReplaceCommand.setReplacement(element, booster, true);
                    elementReplaceCommand.Execute();
                }
            }
        }
        player.RemoveFromPreLevelBoosterList(BoosterType.PRE_LEVEL_SUPER_COLORS);
        player.DecreaseBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS);
    }

    /// <summary>
    /// Takes the player's chosen pre-level booster types. A type that is not listed here is never
    /// applied or removed from the list by this routine.
    /// </summary>
    IEnumerator applyPrelevelBoosters(IEnumerable<BoosterType> preLevelBoosters)
    {


        // Extra moves does not depend on the grid, so it runs before replaceable elements are
        // looked up and even when none exist.
        if (preLevelBoosters.Contains(BoosterType.PRE_LEVEL_EXTRA_MOVES))
        {
            yield return StartCoroutine(applyPrelevelExtraMoves());
        }

        // Computed once and passed to both grid routines, so super-color picks come from the same
        // list the stripe routine drew from, without a refresh in between.
        ElementList elementGroup = grid.findReplaceableElements();

        // With no replaceable elements neither grid booster runs, and their types stay in the list
        // for the caller to remove without consuming an asset.
        if (elementGroup.Count > 0)
        {

            // Stripe boosters are placed before super-color ones; each routine is awaited fully
            // before the next begins.
            if (preLevelBoosters.Contains(BoosterType.PRE_LEVEL_STRIPE_BOMBS))
            {
                yield return StartCoroutine(applyPrelevelStripeBoosters(elementGroup));
            }
            if (preLevelBoosters.Contains(BoosterType.PRE_LEVEL_SUPER_COLORS))
            {
                yield return StartCoroutine(applyPrelevelSuperColorBoosters(elementGroup));
            }
        }

    }

    /// <summary>
    /// Builds the tutorial steps for a level, in display order, and hands them to the view. They
    /// are built only if the level's tutorial was not viewed yet and the player's score list holds
    /// fewer entries than the level's integer value; for example with value 4, three scores build
    /// the tutorial and four skip it. When the score check fails the level is not marked viewed, so
    /// it is checked again next time.
    /// </summary>
    public void CheckTutorials(LevelNumber levelNumber)
    {
        if (!player.IsTutorialViewed(levelNumber))
        {
            if (player.GetScoreList().Count<int>()<(int)levelNumber)
            { 
            // Filled by at most one of the level branches below; levels without a branch leave it
            // empty.
            List<TutorialData> tutorials = new List<TutorialData>();
            if (levelNumber == LevelNumber.LEVEL_1)
            {
                TutorialData tmpTutorialData1 = new TutorialData();
                // Each highlight center is the view object's local position for the token at that
                // grid cell, multiplied by the grid scale to match the tutorial's coordinate
                // space.
                tmpTutorialData1.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(4, 1).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE})
                    .SetHintPos(new Vector3(0f, -270f))
                    .SetArrowPos(new Vector3(0f, -70f))
                    .SetHintText("Match these orange sea stars together to collect them!")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(3, 2))
                    .SetTargetElementCellRC2(new CellRC(4, 2));
                // The first step asks for a swap between cells (3, 2) and (4, 2), both of which
                // are also highlighted.
                tutorials.Add(tmpTutorialData1);

                // The goal view is located by type, so it must exist in the scene; its position is
                // built by adding the local positions of it, its parent and its grandparent, then
                // shifting 5 units left.
                GoalView tmpGoalView = GameObject.FindObjectOfType<GoalView>();
                Vector3 goalPos = tmpGoalView.transform.localPosition + tmpGoalView.transform.parent.localPosition + tmpGoalView.transform.parent.parent.localPosition + new Vector3(-5, 0);
                TutorialData tmpTutorialData2 = new TutorialData();
                tmpTutorialData2.SetCenterRects(new List<Vector2>
                {
                    new Vector2(goalPos.x, goalPos.y),
                })
                    .SetHoleSize(ViewConstant.TUTORIAL_HOLE_SIZE_BASKET)
                    .SetHintPos(new Vector3(0f, -70f))
                    .SetHintText("Nice! Let's collect 9 more sea stars!")
                    .SetButtonText("OK");

                // A second step points the player at the goal with an OK button instead of a board
                // action.
                tutorials.Add(tmpTutorialData2);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_2)
            {
                // Level 2 has three steps: make a swap, then use the element it creates, then a
                // closing notification.
                TutorialData tmpTutorialData1 = new TutorialData();
                tmpTutorialData1.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(4, 1).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE})
                    .SetHintPos(new Vector3(0f, -270f))
                    .SetArrowPos(new Vector3(viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition.x*ViewConstant.GRID_SCALE, -70f))
                    .SetHintText("Match 4 of a kind to get a Rocket Bomb!")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(3, 2))
                    .SetTargetElementCellRC2(new CellRC(4, 2));
                tutorials.Add(tmpTutorialData1);

                // Step two highlights cells (4, 2) and (4, 3) and accepts either a tap or a swap.
                TutorialData tmpTutorialData2 = new TutorialData();
                tmpTutorialData2.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, -270f))
                    .SetArrowPos(new Vector3(viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition.x * ViewConstant.GRID_SCALE, -110f))
                    .SetHintText("To activate it, try tapping on it or swapping it with an element next to it!")
                    .SetTutorialActionType(TutorialActionType.TAP_OR_SWAP_ELEMENT);
                // The callback on step one waits 0.2 seconds, then makes whatever token sits at
                // cell (4, 2) at that moment the one step two accepts; the cell is read when the
                // callback runs, not while building.
                tmpTutorialData1.SetCallBack(() =>
                    {
                        DOTween.Sequence()
                            .SetDelay(.2f)
                            .AppendCallback(()=>
                            {
                                tmpTutorialData2.SetTargetableTokens(new List<Token> { grid.getElement(4, 2).Token });
                            });
                    });
                // Step two's swap targets are set after the callback is attached, continuing the
                // same step object.
                tmpTutorialData2.SetTargetElementCellRC1(new CellRC(4, 2))
                    .SetTargetElementCellRC2(new CellRC(4, 3))
                    .SetButtonText("");
                tutorials.Add(tmpTutorialData2);

                // Closing steps of type NOTIFICATION carry only a hint text.
                TutorialData tmpTutorialData3 = new TutorialData()
                    .SetHintText("Good job!")
                    .SetTutorialActionType(TutorialActionType.NOTIFICATION);
                tutorials.Add(tmpTutorialData3);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_3)
            {
                // Level 3 has a single swap step between cells (2, 3) and (3, 3), highlighting
                // seven cells around them.
                TutorialData tmpTutorialData = new TutorialData();
                tmpTutorialData.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(2, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE})
                    .SetHintPos(new Vector3(0f, -270f))
                    .SetArrowPos(new Vector3(0f, 0))
                    .SetHintText("These coconuts are hard to break. Try matching some shells next to them.")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(2, 3))
                    .SetTargetElementCellRC2(new CellRC(3, 3));
                tutorials.Add(tmpTutorialData);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_4)
            {
                // Four FOX boosters are granted and saved before the steps that ask the player to
                // use one; this runs each time this branch is reached.
                player.IncreaseBoosterAsset(BoosterType.FOX, 4);
                databaseManager.SaveSelfData();

                // The hand-booster view is found by type; its position adds its own and its
                // parent's local positions, and serves as both a highlight center and the arrow
                // position.
                HandBoosterAssetView tmpHandBoosterAssetView = GameObject.FindObjectOfType<HandBoosterAssetView>();
                Vector3 fixedPos = tmpHandBoosterAssetView.transform.localPosition + tmpHandBoosterAssetView.transform.parent.localPosition;
                TutorialData tutorialDataBooster = new TutorialData();
                // Highlights both the target cell (7, 3) and the booster button within one step.
                tutorialDataBooster.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(7, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    new Vector2(fixedPos.x,fixedPos.y),
                })
                    .SetHoleSize(ViewConstant.TUTORIAL_HOLE_SIZE_BOOSTER)
                    .SetArrowPos(fixedPos)
                    .SetHintText("My fox friend is perfect at pouncing on a single shell!")
                    .SetTutorialActionType(TutorialActionType.TAP_BOOSTER)
                    .SetTargetHandBoosterType(BoosterType.FOX)
                    .SetCallBack(() =>
                    {
                        // Logs a conversion event when this step's callback is invoked.
                        statsManager.logConversion(StatsManager.StatsConversions.FOX_TAP_LEVEL_3);
                    });
                tutorials.Add(tutorialDataBooster);

                TutorialData tutorialDataElement = new TutorialData();
                tutorialDataElement.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(7, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHoleSize(80)
                    .SetHintPos(new Vector3(0f, 80f))
                    .SetArrowPos(new Vector3(0f, -280f))
                    .SetHintText("Try this coconut over here!")
                    .SetTutorialActionType(TutorialActionType.TAP_ELEMENT)
                    .SetTargetableTokens(new List<Token> { grid.getElement(7, 3).Token })
                    .SetButtonText("")
                    .SetCallBack(() =>
                    {
                        statsManager.logConversion(StatsManager.StatsConversions.FOX_USE_LEVEL_3);
                    });
                tutorials.Add(tutorialDataElement);

                // Notification that closes the level 4 sequence.
                TutorialData tmpTutorialData3 = new TutorialData()
                    .SetHintText("Woah!")
                    .SetTutorialActionType(TutorialActionType.NOTIFICATION);
                tutorials.Add(tmpTutorialData3);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_6)
            {
                // Four BIRD boosters are granted and saved, following the same pattern as level 4.
                player.IncreaseBoosterAsset(BoosterType.BIRD, 4);
                databaseManager.SaveSelfData();


                // Same hand-booster button positioning as level 4; only the button is highlighted
                // in this step.
                HandBoosterAssetView tmpHandBoosterAssetView = GameObject.FindObjectOfType<HandBoosterAssetView>();
                Vector3 fixedPos = tmpHandBoosterAssetView.transform.localPosition + tmpHandBoosterAssetView.transform.parent.localPosition;
                TutorialData tutorialDataBooster = new TutorialData();
                tutorialDataBooster.SetCenterRects(new List<Vector2>
                {
                    new Vector2(fixedPos.x,fixedPos.y),
                })
                    .SetHoleSize(ViewConstant.TUTORIAL_HOLE_SIZE_BOOSTER)
                    .SetHintPos(new Vector3(0f, -80f))
                    .SetArrowPos(fixedPos)
                    .SetHintText("My bird buddy is great at swooping through rows of shells.")
                    .SetTutorialActionType(TutorialActionType.TAP_BOOSTER)
                    .SetTargetHandBoosterType(BoosterType.BIRD);
                tutorials.Add(tutorialDataBooster);

                TutorialData tutorialDataElement = new TutorialData();
                // Highlights the nine cells whose first coordinate is 7 and whose second runs from
                // 0 to 8, and accepts a tap on any of their tokens.
                tutorialDataElement.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(7, 0).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 1).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 5).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 6).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 7).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 8).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, 80f))
                    .SetArrowPos(new Vector3(0f, -280f))
                    .SetHintText("Show her where to swoop!")
                    .SetButtonText("")
                    .SetTutorialActionType(TutorialActionType.TAP_ELEMENT)
                    .SetTargetableTokens(new List<Token> {
                    grid.getElement(7, 0).Token,
                    grid.getElement(7, 1).Token,
                    grid.getElement(7, 2).Token,
                    grid.getElement(7, 3).Token,
                    grid.getElement(7, 4).Token,
                    grid.getElement(7, 5).Token,
                    grid.getElement(7, 6).Token,
                    grid.getElement(7, 7).Token,
                    grid.getElement(7, 8).Token});
                tutorials.Add(tutorialDataElement);

                TutorialData tmpTutorialData3 = new TutorialData()
                    .SetHintText("Perfect!")
                    .SetTutorialActionType(TutorialActionType.NOTIFICATION);
                tutorials.Add(tmpTutorialData3);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_7)
            {
                // Level 7 has one swap step between cells (3, 3) and (4, 3) followed by a
                // notification.
                TutorialData tmpTutorialData = new TutorialData();
                tmpTutorialData.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE})
                    .SetHintPos(new Vector3(0f, -260f))
                    .SetArrowPos(new Vector3(0f, -40f))
                    .SetHintText("Some jellyfish washed up! Let's use the shells on top to clear them out.")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(3, 3))
                    .SetTargetElementCellRC2(new CellRC(4, 3));
                tutorials.Add(tmpTutorialData);

                // Closing notification built inline.
                tutorials.Add(new TutorialData().SetHintText("Ta-da!")
                    .SetTutorialActionType(TutorialActionType.NOTIFICATION));
            }
            else
            if (levelNumber == LevelNumber.LEVEL_10)
            {
                // The hunter view is found by type; the hole is centered 80 units above its local
                // position, without adding any parent offsets, and sized 240.
                HunterView tmpHunterView = GameObject.FindObjectOfType<HunterView>();
                Vector3 hunterPos = tmpHunterView.transform.localPosition;
                TutorialData tmpTutorialData1 = new TutorialData();
                tmpTutorialData1.SetCenterRects(new List<Vector2>
                {
                    new Vector2(hunterPos.x, hunterPos.y + 80f)
                }).SetHoleSize(240f)
                    .SetHintPos(new Vector3(0f, -60f))
                    .SetHintText("Ha! Here is the horrendous hunter.")
                    .SetTutorialActionType(TutorialActionType.TAP_SCREEN).SetButtonText("NEXT");
                tutorials.Add(tmpTutorialData1);

                GoalView tmpGoalView = GameObject.FindObjectOfType<GoalView>();

                // Unlike level 1, only the goal and its parent positions are summed here, with no
                // horizontal shift.
                Vector3 goalPos = tmpGoalView.transform.localPosition + tmpGoalView.transform.parent.localPosition;
                TutorialData tmpTutorialData2 = new TutorialData();
                tmpTutorialData2.SetCenterRects(new List<Vector2>
                {
                                new Vector2(goalPos.x, goalPos.y)
                })
                    .SetHintPos(new Vector3(0f, -60f))
                    .SetHintText("Looks like he's trying to avoid a conch to the cranium.")
                    .SetTutorialActionType(TutorialActionType.TAP_SCREEN)
                    .SetButtonText("NEXT");
                // Both level 10 steps are screen taps advanced with a NEXT button.
                tutorials.Add(tmpTutorialData2);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_15)
            {
                // Four OCTOPUS boosters are granted and saved, following the same pattern as
                // levels 4 and 6.
                player.IncreaseBoosterAsset(BoosterType.OCTOPUS, 4);
                databaseManager.SaveSelfData();

                // Same hand-booster button positioning as levels 4 and 6.
                HandBoosterAssetView tmpHandBoosterAssetView = GameObject.FindObjectOfType<HandBoosterAssetView>();
                Vector3 fixedPos = tmpHandBoosterAssetView.transform.localPosition + tmpHandBoosterAssetView.transform.parent.localPosition;
                TutorialData tutorialDataBooster = new TutorialData();
                tutorialDataBooster.SetCenterRects(new List<Vector2>
                {
                    new Vector2(fixedPos.x,fixedPos.y)
                })
                    .SetHoleSize(ViewConstant.TUTORIAL_HOLE_SIZE_BOOSTER)
                    .SetHintPos(new Vector3(0f, -80f))
                    .SetArrowPos(fixedPos)
                    .SetHintText("My octopus pal can smash an entire column of shells!")
                    .SetTutorialActionType(TutorialActionType.TAP_BOOSTER)
                    .SetTargetHandBoosterType(BoosterType.OCTOPUS);
                tutorials.Add(tutorialDataBooster);

                TutorialData tutorialDataElement = new TutorialData();
                // Highlights the nine cells whose second coordinate is 3 and whose first runs from
                // 0 to 8, and accepts a tap on any of their tokens.
                tutorialDataElement.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(0, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(1, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(2, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(5, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(6, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(8, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, 260f))
                    .SetArrowPos(new Vector3(0f, 0f))
                    .SetHintText("Show her where to smash!")
                    .SetButtonText("")
                    .SetTutorialActionType(TutorialActionType.TAP_ELEMENT)
                    .SetTargetableTokens(new List<Token> {
                    grid.getElement(0, 3).Token,
                    grid.getElement(1, 3).Token,
                    grid.getElement(2, 3).Token,
                    grid.getElement(3, 3).Token,
                    grid.getElement(4, 3).Token,
                    grid.getElement(5, 3).Token,
                    grid.getElement(6, 3).Token,
                    grid.getElement(7, 3).Token,
                    grid.getElement(8, 3).Token});
                tutorials.Add(tutorialDataElement);

                // Notification that closes the level 15 sequence.
                TutorialData tmpTutorialData3 = new TutorialData()
                    .SetHintText("Yikes.")
                    .SetTutorialActionType(TutorialActionType.NOTIFICATION);
                tutorials.Add(tmpTutorialData3);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_17)
            {
                // Level 17 opens with a screen-tap step highlighting cell (0, 2).
                TutorialData tmpTutorialData = new TutorialData();
                tmpTutorialData.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(0, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f,-100f))
                    .SetArrowPos(new Vector3(0f,130f))
                    .SetHintText("Here comes a tiny turtle! We have to help this little guy get to the ocean.")
                    .SetTutorialActionType(TutorialActionType.TAP_SCREEN)
                    .SetButtonText("NEXT");
                tutorials.Add(tmpTutorialData);

                // Second step asks for a swap between cells (5, 2) and (5, 3), with six cells
                // highlighted.
                TutorialData tmpTutorialData2 = new TutorialData();
                tmpTutorialData2.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(5, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(5, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(6, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, 270f))
                    .SetArrowPos(new Vector3(0f, -30f))
                    .SetHintText("But let's make a rainbow first!")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(5, 2))
                    .SetTargetElementCellRC2(new CellRC(5, 3));
                tutorials.Add(tmpTutorialData2);
            }
            else
            if (levelNumber == LevelNumber.LEVEL_148)
            {
                // Level 148 first shows seven cells sharing second coordinate 3 with a NEXT
                // button.
                TutorialData tmpTutorialData1 = new TutorialData();
                tmpTutorialData1.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(2, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(4, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(5, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(6, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(7, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(8, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, 200f))
                    .SetHintText("It looks like we need to drop those eggs to the basket!")
                    .SetTutorialActionType(TutorialActionType.TAP_SCREEN)
                    .SetButtonText("NEXT");
                tutorials.Add(tmpTutorialData1);

                // Second step asks for a swap between cells (3, 2) and (3, 3).
                TutorialData tmpTutorialData2 = new TutorialData();
                tmpTutorialData2.SetCenterRects(new List<Vector2>
                {
                    viewInterface.getElement(grid.getElement(2, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 2).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 3).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 4).Token).transform.localPosition * ViewConstant.GRID_SCALE,
                    viewInterface.getElement(grid.getElement(3, 5).Token).transform.localPosition * ViewConstant.GRID_SCALE
                })
                    .SetHintPos(new Vector3(0f, 270f))
                    .SetArrowPos(new Vector3(0f, -30f))
                    .SetHintText("Let's clear the path!")
                    .SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
                    .SetTargetElementCellRC1(new CellRC(3, 2))
                    .SetTargetElementCellRC2(new CellRC(3, 3));
                tutorials.Add(tmpTutorialData2);

                // The last step sets only a hint and an OK button; its action type is left at the
                // TutorialData default.
                tutorials.Add(new TutorialData()
                    .SetHintText("Easy peasy, keep going!")
                    .SetButtonText("OK"));
            }
            else
            if (levelNumber == LevelNumber.LEVEL_172)
            {
                // A single text step with an OK button, no highlight.
                tutorials.Add(new TutorialData()
                    .SetHintText("Collect feathers to help the bird fly to the top!")
                    .SetButtonText("OK"));
            }
            else
            if (levelNumber == LevelNumber.LEVEL_178) // light up all torches tutorial
            {
                // A single text step with an OK button, no highlight.
                tutorials.Add(new TutorialData()
                    .SetHintText("Light all of the torches to remove them!")
                    .SetButtonText("OK"));
            }

            // Called even when no branch matched, in which case the view receives an empty list.
            viewInterface.addTutorial(tutorials);

            // Marks the level viewed whether or not any steps were added, so this level is not
            // checked again.
            player.SetTutorialViewed(levelNumber);
        }
        }
    }
}
