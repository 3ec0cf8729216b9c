using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Settles the grid after every piece of work on it: queued boosters fire one at a time, pieces
/// fall and new ones drop in, matches clear, the turn's mechanics are released. A step that leaves
/// the grid busy ends the call; the active element list runs it again when that work is done. Only
/// a settled grid is judged: a met objective completes the level, no moves left opens
/// OUT_OF_MOVES, a grid with no possible move is shuffled, else the grid is enabled again.
/// </summary>
public sealed class GridCompleteCommand : MatchGameCommand
{
    private const int SHUFFLE_ATTEMPTS = 20;

    private bool levelCompleted;

    #region Dependencies
    [Inject] public LevelObjectiveInterface levelObjective { get; set; }
    [Inject] public LevelCompleteCommand levelCompleteCommand { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public BoosterActivateQueue boosterActivateQueue { get; set; }
    [Inject] public ElementMatchesFinder elementMatchesFinder { get; set; }
    [Inject] public ElementReplaceCommand elementReplaceCommand { get; set; }
    [Inject] public ElementCreator elementCreator { get; set; }
    [Inject] public ElementRouteMap elementRouteMap { get; set; }
    [Inject] public ScoreMeter scoreMeter { get; set; }
    [Inject] public ActiveElementList activeElementList { get; set; }
    #endregion

    public override void Execute()
    {
        if (!grid.IsIdle())
        {
            return;
        }

        boosterActivateQueue.Execute();
        if (grid.IsIdle())
        {
            dropElements();
        }
        if (grid.IsIdle())
        {
            clearMatches();
        }
        // Sinkers and eggs that reached their way out (the bottom, a nest) leave through their
        // spawning mechanics.
        if (grid.IsIdle())
        {
            grid.clearSpawnableMechanics();
        }

        // Releasing stops at the first mechanic that leaves the grid busy; the rest follow on a
        // later call. After the level is complete only the bonus boosters' work is settled.
        if (!grid.IsIdle() || !grid.ReleaseAllMechanics() || levelCompleted)
        {
            return;
        }

        if (levelObjective.checkOnCleared())
        {
            levelCompleted = true;
            levelCompleteCommand.Execute();
        }
        else if (player.Moves <= 0)
        {
            popupCommand.Execute(PopupType.OUT_OF_MOVES);
        }
        else
        {
            var candidate = grid.randomCandidateMatches();
            if (candidate.Count > 0)
            {
                grid.Enabled = true;
                viewInterface.onElementSwapHinted(candidate.Select(e => e.Token).ToList());
                if (!viewInterface.isTutorialActivated() && viewInterface.hasTutorial())
                {
                    viewInterface.showTutorial();
                }
            }
            else if (!shuffle())
            {
                popupCommand.Execute(PopupType.NO_MORE_AVAILABLE_SHUFFLES);
            }
        }
    }

    /// <summary>
    /// Every empty cell takes the nearest idle movable piece above it in its column, falling past
    /// holes; a fixed piece stops the fall. A column open to its top is filled from above, by a
    /// spawning mechanic when one agrees, else with a simple piece.
    /// </summary>
    private void dropElements()
    {
        elementRouteMap.Clear();
        for (int column = 0; column < grid.ColumnCount; column++)
        {
            var topCell = grid.GetColumnTopCell(column);
            var spawned = 0;
            for (int row = grid.RowCount - 1; row >= 0; row--)
            {
                var holder = new CellHolder(row, column, ElementLayer.TOP);
                if (grid.getCell(holder.rc) == null || grid.getElement(holder) != null)
                {
                    continue;
                }

                bool blocked;
                var element = findFallingElement(holder.rc, out blocked);
                if (element != null)
                {
                    grid.moveElement(element, holder);
                    elementRouteMap.addRoutePoint(element);
                }
                else if (!blocked)
                {
                    element = grid.Spawn(SpawningBorder.TOP, Random.Range(0f, 1f), topCell.rc) ?? elementCreator.createSimpleElement();
                    grid.setElement(element, holder);
                    // New pieces enter in a stack above the column's top cell.
                    elementRouteMap.addRoutePoint(element, new CellHolder(topCell.rc.row - ++spawned, column, ElementLayer.TOP));
                    elementRouteMap.addRoutePoint(element, holder);
                }
            }
        }

        var count = elementRouteMap.Count();
        for (int i = 0; i < count; i++)
        {
            var element = elementRouteMap.getElementRoute(i).element;
            element.Status = ElementStatus.MOVING;
            activeElementList.Retain(element);
        }

        if (count > 0)
        {
            viewInterface.onElementMoved(false);
        }
    }

    private IElement findFallingElement(CellRC rc, out bool blocked)
    {
        blocked = false;
        for (var above = rc.up; above.row >= 0; above = above.up)
        {
            var element = grid.getCell(above) != null ? grid.getTopElement(above) : null;
            if (element != null)
            {
                blocked = !(element is IElementMovable) || element.Status != ElementStatus.NONE;
                return blocked ? null : element;
            }
        }
        return null;
    }

    /// <summary>
    /// Each match is paid out, hits its pieces and their neighbours, and when big enough leaves a
    /// booster on its latest settled piece.
    /// </summary>
    private void clearMatches()
    {
        var found = elementMatchesFinder.FindAll();
        foreach (var matches in found)
        {
            var booster = createBooster(matches);
            if (booster != null)
            {
                // The replaced piece is PENDING, so the match's hit leaves it to the replacement.
                elementReplaceCommand.setReplacement(matches.OrderBy(e => e.Stated).Last(), booster, true);
            }

            // Scored before the hits, so the pieces clearing one by one are not paid again.
            scoreMeter.score(matches);

            var cells = new CellRCList(matches.Count * 5);
            foreach (var element in matches)
            {
                cells.Add(element.RC);
                cells.AddRange(Grid.directionSet.Select(direction => (CellRC)((Vector2)element.RC + direction)));
            }
            grid.hitCells(cells, matches);
        }

        elementReplaceCommand.Execute();
    }

    /// <summary>
    /// Five in a line make a super colour, an L a square bomb, a T or cross diagonal rockets, four
    /// in a line a stripe along the line.
    /// </summary>
    private IElement createBooster(ElementMatches matches)
    {
        var line = Mathf.Max(matches.GroupBy(e => e.RC.row).Max(g => g.Count()), matches.GroupBy(e => e.RC.column).Max(g => g.Count()));
        var boosterType =
            line >= 5 ? BoosterType.SUPER_COLOR :
            matches.Shape == MatchShape.L_SHAPE ? BoosterType.SQUARE :
            matches.Count >= 5 ? BoosterType.DIAGONALS :
            line == 4 ? (matches.Shape == MatchShape.VERTICAL ? BoosterType.STRIPE_VERTICAL : BoosterType.STRIPE_HORIZONTAL) :
            BoosterType.NONE;
        return boosterType != BoosterType.NONE ? elementCreator.createBooster(boosterType) : null;
    }

    /// <summary>
    /// Deals the shuffling pieces out over their own cells until the grid has a move and no ready
    /// match. The view calls back when its animation ends, which completes the grid again.
    /// </summary>
    private bool shuffle()
    {
        var elements = new ElementList(9 * 9);
        grid.GetTopElements(e => e is IElementMovable && e.IsShuffling && e.Status == ElementStatus.NONE, elements);
        var holders = elements.Select(e => e.Holder).ToList();
        for (int attempt = 0; attempt < SHUFFLE_ATTEMPTS; attempt++)
        {
            place(elements, holders.OrderBy(h => Random.Range(0f, 1f)).ToList());
            if (!grid.hasInstantMatches() && grid.randomCandidateMatches().Count > 0)
            {
                viewInterface.gridShufflingStarted(elements.Select(e => e.Token).ToList());
                viewInterface.gridShufflingFinished(elements.Select(e => e.toElementData()).ToList());
                return true;
            }
        }

        place(elements, holders);
        return false;
    }

    private void place(ElementList elements, List<CellHolder> holders)
    {
        foreach (var element in elements)
        {
            grid.clearCellHolder(element.Holder);
        }
        for (int i = 0; i < elements.Count; i++)
        {
            grid.setElement(elements[i], holders[i]);
        }
    }
}
