using System.Collections;
using UnityEngine;

/// <summary>
/// The player's swap of two neighbouring pieces. A swap that makes no match and fires no booster
/// is refused before anything changes, so it costs nothing; an accepted swap spends one move.
/// </summary>
public sealed class ElementSwapCommand : UserTurnCommand
{
    /// <summary>
    /// Returns whether the swap happened. The grid stays disabled until grid completion enables it
    /// again.
    /// </summary>
    public bool Execute(ElementSwapData data)
    {
        var origin = grid.getElement(data.origin);
        var destination = grid.getElement(data.destination);
        if (origin == null || destination == null)
        {
            return false;
        }

        // A piece that can't move is told apart from a move that makes nothing.
        if (!(origin is IElementMovable) || !(destination is IElementMovable))
        {
            viewInterface.onElementSwapRefusedSpecial(origin is IElementMovable ? destination.Token : origin.Token);
            return false;
        }

        if (!grid.Enabled || !areNeighbours(origin, destination) || !tutorialAllows(origin, destination) ||
            !makesMove(origin, destination))
        {
            viewInterface.onElementSwapRefused(data);
            return false;
        }

        base.Execute();
        grid.Enabled = false;
        grid.swapElement(origin, destination);
        // Both pieces are moving until the view's swap ends; onSwapFinish lands them.
        origin.Status = ElementStatus.MOVING;
        destination.Status = ElementStatus.MOVING;

        player.turnAttemptCount++;
        viewInterface.onPlayerMovesChanged(--player.Moves);
        viewInterface.onElementSwapped(data);
        levelLogService.logElementSwap(origin, destination);

        if (viewInterface.isTutorialActivated())
        {
            viewInterface.hideTutorial();
        }

        return true;
    }

    /// <summary>
    /// Landing stamps both pieces as the latest to settle, so the match they make is paid out and
    /// turned into a booster on the moved piece. A swapped booster fires with the other piece as
    /// its activator, two boosters combine; plain matches are cleared by grid completion.
    /// </summary>
    public void onSwapFinish(ElementSwapData data)
    {
        var origin = grid.getElement(data.origin);
        var destination = grid.getElement(data.destination);
        origin.Status = ElementStatus.NONE;
        destination.Status = ElementStatus.NONE;

        var originBooster = origin as IBoostable;
        var destinationBooster = destination as IBoostable;
        if (originBooster != null && destinationBooster != null)
        {
            StartCoroutine(combineBoosters(destination, origin));
        }
        else if (!fire(originBooster, destination) && !fire(destinationBooster, origin))
        {
            activeElementList.Release();
        }
    }

    private IEnumerator combineBoosters(IElement booster, IElement activator)
    {
        // The activator slides onto the booster before the combined blast.
        yield return new WaitForSeconds(viewInterface.AnimateCombiningOfBoosters(booster.Token, activator.Token));

        if (!fire(booster as IBoostable, activator))
        {
            activeElementList.Release();
        }
    }

    private bool fire(IBoostable booster, IElement activator)
    {
        return booster != null && booster.activate(activator);
    }

    private bool areNeighbours(IElement origin, IElement destination)
    {
        return Mathf.Abs(origin.RC.row - destination.RC.row) + Mathf.Abs(origin.RC.column - destination.RC.column) == 1;
    }

    /// <summary>
    /// A move either matches one of the two pieces in its new cell or sets off a booster.
    /// </summary>
    private bool makesMove(IElement origin, IElement destination)
    {
        return grid.HasMatches(origin, destination) || grid.HasMatches(destination, origin) ||
            (origin is IBoostable && (origin as IBoostable).canActivate(destination)) ||
            (destination is IBoostable && (destination as IBoostable).canActivate(origin));
    }

    /// <summary>
    /// While a tutorial step is on screen only the swap it shows is allowed.
    /// </summary>
    private bool tutorialAllows(IElement origin, IElement destination)
    {
        if (!viewInterface.isTutorialActivated())
        {
            return true;
        }

        var step = viewInterface.getCurrentTutorialData();
        return step != null && step.IsSwapType() &&
            ((origin.RC == step.targetElementCellRC1 && destination.RC == step.targetElementCellRC2) ||
             (origin.RC == step.targetElementCellRC2 && destination.RC == step.targetElementCellRC1));
    }
}
