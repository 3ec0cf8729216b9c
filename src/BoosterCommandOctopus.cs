/*
 * Hand booster that hits a whole column. OnActivating gathers the cells of the column at the
 * chosen cell, which is the passed rc or else the activator's, and rejects the activation when
 * that list is empty. After the hand exits, OnActivated hits them all at once and clears the list
 * one frame later.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public sealed class BoosterCommandOctopus : BoosterCommandHandAbstract
{
    private CellRCList cellList;
    
    protected override CellRC TransformActivatorCell(CellRC? rc = null)
    {
        return rc != null ? (CellRC) rc : base.TransformActivatorCell(rc);
    }

    protected override bool OnActivating()
    {
        var activating = base.OnActivating();
        if (activating)
        {
            cellList = GetColumnCells(activatorCell.column);
            activating = cellList.Count() > 0;
        }

        return activating;
    }

    protected override IEnumerator OnActivated()
    {
        grid.hitCells(cellList, booster);
        yield return null;
        cellList.Clear();
    }
}
