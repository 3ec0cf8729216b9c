/*
 * A facade the game logic uses to drive the scene's views. It looks up the grid, booster list,
 * moves, score, tutorial, hunter and level views once after construction, then forwards each event
 * to one of them, most often the grid. Nearly every method is a one-line call, so those cached
 * references are the state all calls depend on. The objective and level-failed views are instead
 * searched for when they are needed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public sealed class ViewInterface
{
    /// <summary>
    /// The private references are set only in onPostConstruct; the public ones can also be read or
    /// replaced by other code.
    /// </summary>
    private GridView gridView;
    private HandBoosterAssetListView handBoosterAssetListView;
    private PlayerMovesView playerMovesView;
    /// <summary>
    /// The playerScoreView field is public, so the score calls below reach whatever view it holds
    /// at the time of the call.
    /// </summary>
    public PlayerScoreView playerScoreView;
    public ObjectiveAbstractView currentObjectiveView;
    public TutorialView tutorialView;
    private HunterView hunterView;
    private LevelView levelView;

    [PostConstruct]
    private void onPostConstruct()
    {
        // FindObjectOfType returns one active instance or null, so each view must already be
        // active when injection completes. A view created later is not picked up, and a method on
        // a null reference throws NullReferenceException.
        gridView = Object.FindObjectOfType<GridView>();
        handBoosterAssetListView = Object.FindObjectOfType<HandBoosterAssetListView>();
        playerMovesView = Object.FindObjectOfType<PlayerMovesView>();
        playerScoreView = Object.FindObjectOfType<PlayerScoreView>();
        tutorialView = Object.FindObjectOfType<TutorialView>();
        hunterView = Object.FindObjectOfType<HunterView>();
        levelView = Object.FindObjectOfType<LevelView>();
    }

    public void onElementCreatingStart(ElementData elementData)
    {
        gridView.onElementCreatingStart(elementData);
    }

    public void FlyAwayElement(Token elementToken)
    {
        gridView.FlyAwayElement(elementToken);
    }

    /// <summary>
    /// goalData is optional and reaches the grid as null when omitted.
    /// </summary>
    public void ClearElement(Token elementToken, GoalData? goalData = null)
    {
        gridView.ClearElement(elementToken, goalData);
    }

    public void DeleteElement(Token elementToken)
    {
        gridView.DeleteElement(elementToken);
    }

    public void elementReplacingStart(ElementReplaceData elementReplaceData)
    {
        gridView.onElementReplacing(elementReplaceData);
    }

    public void elementTransformingStart(IEnumerable<Token> originElementGroup, ElementData destinationElement)
    {
        gridView.OnElementsTransforming(originElementGroup, destinationElement);
    }

    public void onElementChanged(ElementData elementData)
    {
        gridView.onElementChanged(elementData);
    }

    public void SetElementTarget(Token elementToken, Token targetToken)
    {
        gridView.SetElementTarget(elementToken, targetToken);
    }

    public void ThrowElementIntoGoal(Token elementToken, GoalData goalData)
    {
        gridView.ThrowElementIntoGoal(elementToken, goalData);
    }

    /// <summary>
    /// isWaterTrack defaults to false and is passed through unchanged.
    /// </summary>
    public void onElementMoved(bool isWaterTrack = false)
    {
        gridView.onElementMoved(isWaterTrack);
    }

    public void onElementBeforeSpread(ElementData elementData)
    {
        gridView.onElementBeforeSpread(elementData);
    }

    public void gridEnabled(bool enabled, int movesLeft)
    {
        // The same flag enables or disables both the grid and the booster list; only the grid
        // receives the remaining move count.
        gridView.onGridEnabled(enabled, movesLeft);
        handBoosterAssetListView.onGridEnabled(enabled);
    }

    public void handBoosterCreated(BoosterType target, int amount)
    {
        handBoosterAssetListView.onHandBoosterAssetCreated(target, amount);
    }

    public void handBoosterChanged(BoosterType target, int amount)
    {
        handBoosterAssetListView.onHandBoosterAssetAmountChanged(target, amount);
    }

    public void handBoosterSelected(BoosterType target, bool selected)
    {
        // The selected flag goes to the booster list together with the booster type.
        handBoosterAssetListView.onHandBoosterSelected(target, selected);
    }

    public void handBoosterEnabledOnly(BoosterType target)
    {
        // Passes a single booster type to the list's onEnabledOnly, unlike the list-wide call
        // below.
        handBoosterAssetListView.onEnabledOnly(target);
    }

    public void handBoosterEnabled(BoosterType target)
    {
        // Enables the whole booster list through onGridEnabled(true), the same call gridEnabled
        // makes; target is not passed on.
        handBoosterAssetListView.onGridEnabled(true);
    }

    public void onPlayerMovesChanged(PlayerMoves moves)
    {
        playerMovesView.onPlayerMovesChanged(moves);
    }

    public void gridShufflingStarted(IEnumerable<Token> elementTokens)
    {
        gridView.onGridShufflingStarted(elementTokens);
    }

    public void gridShufflingFinished(IEnumerable<ElementData> elementGroup)
    {
        gridView.onGridShufflingFinished(elementGroup);
    }

    public void onElementSelectedSpecial(Token elementToken)
    {
        gridView.OnElementSelectedSpecial(elementToken);
    }

    public void onElementSwapped(ElementSwapData elementSwapData)
    {
        gridView.SwapElements(elementSwapData);
    }

    public void onElementSwapRefused(ElementSwapData elementSwapData)
    {
        gridView.OnElementSwapRefused(elementSwapData);
    }

    public void onElementSwapRefusedSpecial(Token elementToken)
    {
        gridView.OnElementSwapRefusedSpecial(elementToken);
    }

    public void onElementSwapHinted(IEnumerable<Token> elementGroup)
    {
        gridView.onElementSwapHinted(elementGroup);
    }

    public void onGridInitialized(GridData data)
    {
        gridView.onGridInitialized(data);
    }

    public void onLevelInitialized(MapNumber mapNumber)
    {
        levelView.onLevelInitialized(mapNumber);
    }

    public void onElementPayout(int amount, ElementDescriptor elementDescriptor, CellRC rc, ElementSize? elementSize = null)
    {
        // elementSize is optional and reaches the grid as null when omitted.
        gridView.onElementPayout(amount, elementDescriptor, rc, elementSize);
    }

    public void onStarFlyingStarted(CellRC cellRC)
    {
        gridView.onStarFlyingStarted(cellRC);
    }

    public void onLevelReplayDismissed()
    {
        // Found at call time instead of being cached; when no active LevelFailedView exists, the
        // dismissal does nothing.
        LevelFailedView levelFailedView = Object.FindObjectOfType<LevelFailedView>();
        if (levelFailedView != null)
        {
            levelFailedView.Replay();
        }
    }

    public void onScoreChanged(int value)
    {
        playerScoreView.onScoreChanged(value);
    }

    public void onScoreSetup(int[] starScores)
    {
        playerScoreView.onScoreSetup(starScores);
    }

    public void onObjectiveCreated(LevelObjectiveData data, MapNumber mapNumber, LevelConfig levelConfig)
    {
        // Cleared first, so if no view accepts the objective, later goal updates are dropped;
        // gridView.objectiveView then keeps its previous value.
        currentObjectiveView = null;
        ObjectiveAbstractView[] objectiveViews = Object.FindObjectsOfType<ObjectiveAbstractView>();
        if (objectiveViews != null)
        {
            foreach (ObjectiveAbstractView objectiveView in objectiveViews)
            {
                // Each view decides from the data whether it handles this objective. If several
                // accept, the last one found wins, and the grid is given the same view.
                if (objectiveView != null && objectiveView.onObjectiveCreated(data, mapNumber, levelConfig))
                {
                    currentObjectiveView = objectiveView;
                    gridView.objectiveView = currentObjectiveView;
                }
            }
        }
    }

    public void OnGoalResultChanged(GoalData goalData)
    {
        // currentObjectiveView is null until onObjectiveCreated finds an accepting view.
        if (currentObjectiveView != null)
        {
            currentObjectiveView.OnGoalResultChanged(goalData);
        }
    }

    public void onHunterAnimate(HunterView.State state, TweenCallback callBack = null)
    {
        // The callback is optional; the hunter receives null when it is omitted.
        hunterView.Animate(state, callBack);
    }

    public void onHunterSpreadCages(List<Token> elementTokenList, TweenCallback callBack = null)
    {
        // Uses the same optional callback pattern as onHunterAnimate, passed on unchanged.
        hunterView.SpreadCages(elementTokenList, callBack);
    }

    public void SpreadElements(Token elementSpreader, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack)
    {
        gridView.SpreadElements(elementSpreader, spreadElements, replaceElements, replaceCallBack);
    }

    public GameObject getElement(Token token)
    {
        return gridView.getElement(token);
    }

    public void addTutorial(List<TutorialData> dataList)
    {
        tutorialView.addTutorial(dataList);
    }

    public bool hasTutorial()
    {
        return tutorialView.hasTutorial();
    }

    public void showTutorial()
    {
        tutorialView.showTutorial();
    }

    public void hideTutorial()
    {
        tutorialView.hideTutorial();
    }

    public bool isTutorialActivated()
    {
        // Reads the shroud grid's own activeSelf flag, which can be true even while one of its
        // parents is inactive.
        return tutorialView.tutorialShroudGrid.gameObject.activeSelf;
    }

    public TutorialData getCurrentTutorialData()
    {
        return tutorialView.getCurrentTutorialData();
    }

    public void StripeEffect(CellRC rc, ElementColor elementColor, float rotationDegree)
    {
        gridView.StripeEffect(rc, elementColor, rotationDegree);
    }

    public void SquareBombEffect(CellRC rc, ElementColor elementColor)
    {
        gridView.SquareBombEffect(rc, elementColor);
    }

    public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor)
    {
        gridView.SquareBombBoldEffect(rc, elementColor);
    }

    public void DeleteCage(Token cageToken)
    {
        gridView.DeleteCage(cageToken);
    }

    public void NotifyPlayerOnLevelComplete()
    {
        gridView.ShowYouWin();
    }

    public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken)
    {
        gridView.SwapSpiderBetweenPlanks(spiderPlankToken, endPlankToken);
    }

    public float AnimateCombiningOfBoosters(Token booster, Token activator)
    {
        // Returns the grid's float result unchanged to the caller.
        return gridView.AnimateCombiningOfBoosters(booster, activator);
    }

    public void ShootRainbow(Token elementToken, CellRCList rcList)
    {
        // Hands the token and target cell list to the grid unchanged.
        gridView.ShootRainbow(elementToken, rcList);
    }
}
