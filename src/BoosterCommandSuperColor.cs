/*
 * Handles the super-color booster, which acts on top elements of one color. Alone, it hits every
 * cell of its color, with a rainbow effect first when the booster is an element. Paired with
 * another super-color it hits the whole grid. Paired with a stripe, diagonals or square booster,
 * it turns each element of its color into a booster of that kind and queues them on
 * BoosterActivateQueue. After the replacement completes it queues the activator and clears itself,
 * releasing ActiveElementList when that clear fails.
 */
using end.utils;
using System;
using DG.Tweening;
using UnityEngine;

public sealed class BoosterCommandSuperColor : BoosterCommand
{
    [Inject]
    public ActiveElementList activeElementList { get; set; }
    [Inject]
    public BoosterActivateQueue boosterActivateQueue { get; set; }
    [Inject]
    public ElementReplaceCommand elementReplaceCommand { get; set; }

    public override bool activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        var handled = true;
        
        if (!booster.FromBonusMode)
        {
            questManager.UpdateBoosterUse(booster.BoosterType);
        }

        // Combination happens only when the activator is an active booster; unlisted activator
        // types do nothing, and the method still returns true.
        var activeBooster = getActiveBooster(activator);
        if (activeBooster != null)
        {
            switch (activeBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.DIAGONALS:
                case BoosterType.SQUARE:
                    activateSuperColorByBooster(booster, activeBooster);
                    break;
                case BoosterType.SUPER_COLOR:
                    clearBooster(booster);
                    clearBooster(activeBooster);
                    hitAllCells(activator);
                    break;
            }
        }
        else
        {
            var boosterColorable = booster as IElementColorable;
            var activatorColorable = activator as IElementColorable;
            // Color precedence is the super-color's own color, then the activator's, then a random
            // one.
            var elementColor = boosterColorable != null ? boosterColorable.Color :
                activatorColorable != null ? activatorColorable.Color : elementCreator.RandomColor();

            hitColorElements(elementColor, booster);
        }

        return handled;
    }

    /// <summary>
    /// Returns false and does nothing when the activator booster is not an element.
    /// </summary>
    private bool activateSuperColorByBooster(IBoostable supercolor, IBoostable activator)
    {
        var activated = false;
        var activatorElement = activator as IElement;
        if (activatorElement != null)
        {
            var boosterType = activator.BoosterType;
            var supercolorColorable = supercolor as IElementColorable;
            var supercolorColor = supercolorColorable != null ? supercolorColorable.Color : ElementColor.NONE;
            var colorElements = getColorElements(supercolorColor);
			// Sorts higher columns first and, within a column, lower rows first; (row 2, col 5)
			// comes before (row 7, col 5), which comes before (row 0, col 3). The stack later pops
			// them in the reverse order.
			colorElements.Sort((IElement a, IElement b) => {
				return a == b ? 0 : (a.RC.column > b.RC.column || (a.RC.column == b.RC.column && a.RC.row < b.RC.row) ) ? -1 : 1;
			});
            colorElements.ForEach(element => {
				var newElement = createBoosterReplacement(element, boosterType);
                elementReplaceCommand.setReplacement(element, newElement, true);
                // A null replacement is dropped by Push.
                boosterActivateQueue.Push(newElement as IBoostable);
            });
            colorElements.Clear();

            elementReplaceCommand.onComplete(() =>
            {
                // The activator is pushed last, so it is the first booster popped when the queue
                // executes.
                boosterActivateQueue.Push(activator);

                // When clearBooster returns false, ActiveElementList.Release is called here to
                // check for turn completion.
                if (!clearBooster(supercolor))
                {
                    activeElementList.Release();
                }
            });
            elementReplaceCommand.Execute();

            activated = true;
        }

        return activated;
    }

    /// <summary>
    /// Each element targeted by a stripe gets its own random stripe orientation; elements that are
    /// not colorable get no replacement and null is returned.
    /// </summary>
    private IElement createBoosterReplacement(IElement element, BoosterType boosterType)
    {
        IElement newElement = null;
        var colorable = element as IElementColorable;
        if (colorable != null)
        {
            if (boosterType == BoosterType.STRIPE_HORIZONTAL || boosterType == BoosterType.STRIPE_VERTICAL)
            {
                boosterType = elementCreator.randomStripeBoosterType();
            }

            newElement = elementCreator.createBooster(boosterType);
        }

        return newElement;
    }

    private ElementList getColorElements(ElementColor color = ElementColor.NONE)
    {
        ElementList elementGroup = new ElementList(9 * 9);

        // The color is passed by reference, so the matching below uses whatever value EnsureColor
        // leaves in it.
        elementCreator.EnsureColor(ref color);

        grid.forEachTop(delegate(IElement element)
        {
            // Only ElementSimpleAbstract top elements are collected here, whereas hitColorElements
            // matches any IElementColorable.
            var element2 = element as ElementSimpleAbstract;
            if (element2 != null && element2.Color == color)
                elementGroup.Add(element);
        });

        return elementGroup;
    }

    private void hitColorElements(ElementColor elementColor, IBoostable sender)
    {
        var cellList = new CellRCList(9 * 9);
        grid.forEachTop(delegate(IElement element)
        {
            var element2 = element as IElementColorable;
            if (element2 != null && element2.Color == elementColor)
                cellList.Add(element.RC);
        });

        if (sender is IElement)
        {
            grid.hitCellsRainbow((sender as IElement).Token, cellList);
            var sequence = DOTween.Sequence();
            // The final hit waits 0.08 s per cell plus 1 s, so 12 cells give 1.96 s for the
            // rainbow before the booster is cleared and the cells are hit.
            sequence.SetDelay(cellList.Count * 0.08f + 1f)
                .AppendCallback(() =>
                {
                    clearBooster(sender);
                    grid.hitCells(cellList, sender);
                });
        }
        else
        {
            grid.hitCells(cellList, sender);
        }
    }
    
    /// <summary>
    /// Adds every pair of row and column for which the grid has that row and that column, counting
    /// up from 0, so the board is treated as a full rectangle.
    /// </summary>
    private void hitAllCells(IElement sender)
    {
        var cellList = new CellRCList(9 * 9);
        var rc = new CellRC(0, 0);
        while (grid.hasRow(rc.row))
        {
            rc.column = 0;
            while (grid.hasColumn(rc.column))
            {
                cellList.Add(rc);
                ++rc.column;
            }

            ++rc.row;
        }

        grid.hitCells(cellList, sender);
    }
}
