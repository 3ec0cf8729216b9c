/*
 * Resolves a booster's effect on the grid: it picks the cells to hit, passes them to grid.hitCells
 * and plays stripe or bomb effects through viewInterface. activate records quest use and then
 * dispatches on BoosterType. Each activate method checks whether the activator is itself an active
 * booster and, if so, picks a combined pattern (cross, asterisk, bold cross, sun or bold square)
 * or hands control to a super-color activator. clearBooster deactivates and clears the boosters
 * involved before or around the hit. Row, column and diagonal sets are built by walking while
 * grid.hasCell holds, so they stop at the first missing cell.
 */
using end.utils;
using strange.extensions.command.impl;
using UnityEngine;

public class BoosterCommand : MatchGameCoroutineAbstract
{
    [Inject]
    public ElementCreator elementCreator { get; set; }

    [Inject]
    public QuestManager questManager { get; set; }

    public BoosterCommand()
    {
    }

    /// <summary>
    /// Returns the element as a booster only when it is an active one; it returns null for null
    /// input, plain elements and inactive boosters.
    /// </summary>
    protected IBoostable getActiveBooster(IElement booster)
    {
        var activeBooster = booster as IBoostable;
        return activeBooster != null && activeBooster.Active ? activeBooster : null;
    }

    /// <summary>
    /// The booster's own cell wins. When the booster is not an element or has no defined cell, the
    /// activator's cell is used, and with no activator the result is Undefined.
    /// </summary>
    protected CellRC getEpicenter(IBoostable booster, IElement activator)
    {
        var element = booster as IElement;
        return element != null && element.RC != CellRC.Undefined ? element.RC :
            activator != null ? activator.RC : CellRC.Undefined;
    }

    /// <summary>
    /// Returns true in every case, including booster types the switch does not list, which do
    /// nothing.
    /// </summary>
    public virtual bool activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        var handled = true;

        // Only ElementBoosterAbstract boosters are checked for bonus mode; any other booster type
        // always counts as a quest use.
        if (booster is ElementBoosterAbstract && !(booster as ElementBoosterAbstract).FromBonusMode)
        {
            questManager.UpdateBoosterUse(booster.BoosterType);
        }

        switch (booster.BoosterType)
        {
            case BoosterType.STRIPE_VERTICAL:
                activateStripeVertical(booster, activator);
                break;
            case BoosterType.STRIPE_HORIZONTAL:
                activateStripeHorizontal(booster, activator);
                break;
            case BoosterType.DIAGONALS:
                activateDiagonals(booster, activator);
                break;
            case BoosterType.SQUARE:
                activateSquare(booster, activator);
                break;
        }

        return handled;
    }

    private void activateStripeVertical(IBoostable booster, IElement activator)
    {
        var activated = false;
        // If the activator is an active booster, the combined effect is tried first. The plain
        // stripe hit below runs only when no combination applied, for example an unlisted
        // activator type or a super-color activate that returned false.
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            activated = activateStripeByBooster(booster, activator);
        }

        if (!activated)
        {
            clearBooster(booster);
            var epicenter = getEpicenter(booster, activator);
            hitVertical(booster, epicenter);
        }
    }

    private void activateStripeHorizontal(IBoostable booster, IElement activator)
    {
        var activated = false;
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            activated = activateStripeByBooster(booster, activator);
        }

        if (!activated)
        {
            clearBooster(booster);
            var epicenter = getEpicenter(booster, activator);
            hitHorizontal(booster, epicenter);
        }
    }

    /// <summary>
    /// Combination table for a stripe set off by another booster: stripe with stripe gives a full
    /// row-and-column cross, stripe with diagonals gives an asterisk, and stripe with square gives
    /// a three-wide cross. A super-color activator takes over by activating itself with this
    /// stripe. Any other activator type returns false, so the caller falls back to a plain stripe.
    /// </summary>
    private bool activateStripeByBooster(IBoostable booster, IElement activator)
    {
        bool activated = false;
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            var epicenter = getEpicenter(booster, activator);
            switch (activeBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitCross(activator, epicenter);
                    activated = true;
                    break;
                case BoosterType.DIAGONALS:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitAsterisk(activator, epicenter);
                    activated = true;
                    break;
                case BoosterType.SQUARE:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitBoldCross(activator, epicenter);
                    activated = true;
                    break;
                case BoosterType.SUPER_COLOR:
                    // Neither booster is cleared here; whatever the super-color booster's activate
                    // returns decides whether the plain stripe still fires.
                    activated = activeBooster.activate(booster);
                    break;
            }
        }

        return activated;
    }

    /// <summary>
    /// With a stripe or another diagonals booster as activator this hits all eight directions, and
    /// with a square it hits the sun pattern. Alone, it hits both full diagonals through the
    /// epicenter; unlisted activator types do nothing.
    /// </summary>
    private void activateDiagonals(IBoostable booster, IElement activator)
    {
        var epicenter = getEpicenter(booster, activator);
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            switch (activeBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.DIAGONALS:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitAsterisk(activator, epicenter);
                    break;
                case BoosterType.SQUARE:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitSun(activator, epicenter);
                    break;
                case BoosterType.SUPER_COLOR:
                    activeBooster.activate(booster);
                    break;
            }
        }
        else
        {
            clearBooster(booster);
            hitDiagonals(booster, epicenter);
        }
    }

    /// <summary>
    /// Alone, a square hits the 3x3 block around the epicenter. With a stripe it hits a three-wide
    /// cross, with diagonals a sun, and with another square a 5x5 block.
    /// </summary>
    private void activateSquare(IBoostable booster, IElement activator)
    {
        var epicenter = getEpicenter(booster, activator);
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            switch (activeBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitBoldCross(activator, epicenter);
                    break;
                case BoosterType.DIAGONALS:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitSun(activator, epicenter);
                    break;
                case BoosterType.SQUARE:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitBoldSquare(activator, epicenter);
                    break;
                case BoosterType.SUPER_COLOR:
                    activeBooster.activate(booster);
                    break;
            }
        }
        else
        {
            clearBooster(booster);
            hitSquare(booster, epicenter);
        }
    }

    /// <summary>
    /// Sun combines the 3x3 block with both full diagonals, so the four diagonal neighbours of the
    /// epicenter appear twice in the list passed to hitCells.
    /// </summary>
    private void hitSun(IElement sender, CellRC epicenter)
    {
        var cellList = GetSquareCells(epicenter, 1);
        cellList.AddRange(GetDiagonalCells(epicenter));
        grid.hitCells(cellList, sender);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 45f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 135f);
        // The bomb effect takes its color from whatever element is on top at the epicenter.
        viewInterface.SquareBombEffect(epicenter, (ElementColor)grid.getTopElement(epicenter).toElementData().color);
    }

    /// <summary>
    /// The epicenter itself is not hit, because GetDiagonalCells starts one step away from it.
    /// </summary>
    private void hitDiagonals(IBoostable sender, CellRC epicenter)
    {
        var cellList = GetDiagonalCells(epicenter);
        grid.hitCells(cellList, sender);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 45f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 135f);
    }

    private void hitSquare(IBoostable sender, CellRC epicenter)
    {
        var cellList = GetSquareCells(epicenter, 1);
        grid.hitCells(cellList, sender);
        // The effect color is read from the sender cast to IElement.
        viewInterface.SquareBombEffect(epicenter, (ElementColor)(sender as IElement).toElementData().color);
    }

    private void hitVertical(IBoostable sender, CellRC epicenter)
    {
        var cellList = GetColumnCells(epicenter.column);
        grid.hitCells(cellList, sender);

        // Only element senders play the stripe effect; other boosters still hit the column without
        // it.
        if (sender is IElement)
        {
            viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 90f);
        }
    }

    /// <summary>
    /// With distance 2 the block is 5x5, 25 coordinates.
    /// </summary>
    private void hitBoldSquare(IElement sender, CellRC epicenter)
    {
        var cellList = GetSquareCells(epicenter, 2);
        grid.hitCells(cellList, sender);
        viewInterface.SquareBombBoldEffect(epicenter, (ElementColor)sender.toElementData().color);
    }

    /// <summary>
    /// Bold cross hits three full columns and three full rows centred on the epicenter, so the 3x3
    /// overlap appears twice. The effects are three horizontal stripes on the rows above, at and
    /// below the epicenter, and three vertical stripes on the neighbouring columns, each drawn only
    /// where that cell exists.
    /// </summary>
    private void hitBoldCross(IElement sender, CellRC epicenter)
    {
        var cellList = GetTriColumnCells(epicenter.column);
        cellList.AddRange(GetTriRowCells(epicenter.row));
        grid.hitCells(cellList, sender);

        // Vector2 holds (column, row), so (0, -1) moves one row up: epicenter row 4, column 2
        // gives row 3, column 2.
        var checkRC = (CellRC) ((Vector2) epicenter + new Vector2(0f, -1f));
        if (grid.hasCell(checkRC))
            viewInterface.StripeEffect(checkRC, elementCreator.RandomColor(), 0f);

        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 0f);

        checkRC = (CellRC) ((Vector2) epicenter + new Vector2(0f, 1f));
        if (grid.hasCell(checkRC))
            viewInterface.StripeEffect(checkRC, elementCreator.RandomColor(), 0f);

        checkRC = (CellRC) ((Vector2) epicenter + new Vector2(-1f, 0f));
        if (grid.hasCell(checkRC))
            viewInterface.StripeEffect(checkRC, elementCreator.RandomColor(), 90f);

        // The central vertical stripe uses the sender's color; every other stripe uses a random
        // color.
        viewInterface.StripeEffect(epicenter, (ElementColor)sender.toElementData().color, 90f);

        checkRC = (CellRC) ((Vector2) epicenter + new Vector2(1f, 0f));
        if (grid.hasCell(checkRC))
            viewInterface.StripeEffect(checkRC, elementCreator.RandomColor(), 90f);
    }

    /// <summary>
    /// The epicenter is in both the row and the column list, so it is passed twice.
    /// </summary>
    private void hitCross(IElement sender, CellRC epicenter)
    {
        var cellList = GetRowCells(epicenter.row);
        cellList.AddRange(GetColumnCells(epicenter.column));
        grid.hitCells(cellList, sender);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 0f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 90f);
    }

    /// <summary>
    /// Asterisk hits the full row, the full column and both diagonals, with four stripe effects at
    /// 0, 45, 90 and 135 degrees.
    /// </summary>
    private void hitAsterisk(object sender, CellRC epicenter)
    {
        var cellList = GetRowCells(epicenter.row);
        cellList.AddRange(GetDiagonalCells(epicenter));
        cellList.AddRange(GetColumnCells(epicenter.column));
        grid.hitCells(cellList, sender);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 0f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 45f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 90f);
        viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 135f);
    }

    /// <summary>
    /// Mirrors hitVertical along the row: element senders get a 0-degree stripe effect, other
    /// senders only the hit.
    /// </summary>
    private void hitHorizontal(IBoostable sender, CellRC epicenter)
    {
        var cellList = GetRowCells(epicenter.row);
        grid.hitCells(cellList, sender);
        if (sender is IElement)
        {
            viewInterface.StripeEffect(epicenter, elementCreator.RandomColor(), 0f);
        }
    }

    /// <summary>
    /// Clears only element boosters that have a defined cell and sit on the TOP layer. It marks the
    /// booster inactive first and returns what element.clear reports; in every other case it
    /// returns false and leaves Active untouched.
    /// </summary>
    protected bool clearBooster(IBoostable boostableElement)
    {
        var cleared = false;
        var element = boostableElement as IElement;
        if (element != null)
        {
            if (element.Holder.rc != CellRC.Undefined)
            {
                if (element.Holder.layer == ElementLayer.TOP)
                {
                    boostableElement.Active = false;
                    cleared = element.clear(true);
                }
            }
        }

        return cleared;
    }

    /// <summary>
    /// Walks outward from the cell in each of the four diagonal directions until hasCell fails; the
    /// starting cell is not included.
    /// </summary>
    private CellRCList GetDiagonalCells(CellRC cellRC)
    {
        var cellList = new CellRCList(18);

        var directions = new[]
        {
            new Vector2(-1f, -1f), new Vector2(1f, 1f),
            new Vector2(1f, -1f), new Vector2(-1f, 1f)
        };

        foreach (var direction in directions)
        {
            var rc = (CellRC) ((Vector2) cellRC + direction);
            while (grid.hasCell(rc))
            {
                cellList.Add(rc);
                rc = (CellRC) ((Vector2) rc + direction);
            }
        }

        return cellList;
    }

    /// <summary>
    /// Walks down from row 0 and stops at the first row where hasCell is false, so a missing cell
    /// cuts off everything below it.
    /// </summary>
    protected CellRCList GetColumnCells(int column)
    {
        var cellList = new CellRCList(9 /* Maximum 9 cells */);
        var rc = new CellRC(0, column);
        while (grid.hasCell(rc))
        {
            cellList.Add(rc);
            ++rc.row;
        }

        return cellList;
    }

    /// <summary>
    /// Walks right from column 0 and stops at the first column where hasCell is false.
    /// </summary>
    protected CellRCList GetRowCells(int row)
    {
        var cellList = new CellRCList(9 /* Maximum 9 cells */);
        var rc = new CellRC(row, 0);
        while (grid.hasCell(rc))
        {
            cellList.Add(rc);
            ++rc.column;
        }

        return cellList;
    }

    /// <summary>
    /// Collects the column and the columns on either side, one after another in one list.
    /// </summary>
    private CellRCList GetTriColumnCells(int column)
    {
        var cellList = new CellRCList(3 * 9 /* Maximum 9 cells */);
        for (int i = -1; i <= 1; i++)
        {
            var tmpCellRCList = GetColumnCells(column + i);
            cellList.AddRange(tmpCellRCList);
        }

        return cellList;
    }

    private CellRCList GetTriRowCells(int row)
    {
        var cellList = new CellRCList(3 * 9 /* Maximum 9 cells */);
        for (int i = -1; i <= 1; i++)
        {
            var tmpCellRCList = GetRowCells(row + i);
            cellList.AddRange(tmpCellRCList);
        }

        return cellList;
    }

    /// <summary>
    /// Adds every offset in a (2 * distance + 1) square without a hasCell check, so near an edge
    /// the list can hold coordinates outside the grid; distance 1 gives 9 cells.
    /// </summary>
    private CellRCList GetSquareCells(CellRC cellRC, byte distance)
    {
        var cellList = new CellRCList(9 /* Maximum 9 cells */);
        for (var row = -distance; row <= distance; row++)
        {
            for (var col = -distance; col <= distance; col++)
            {
                // The row offset goes into Vector2.x, which the conversion reads as the column,
                // but the square is symmetric, so the same cells result.
                var rc = (CellRC) ((Vector2) cellRC + new Vector2(row, col));
                cellList.Add(rc);
            }
        }

        return cellList;
    }
}
