/*
 * Hand booster that hits one whole grid row, one cell at a time. OnActivating collects the row of
 * the chosen cell, which is the passed rc or else the activator's cell. When the hand-booster
 * subject reports exit, OnActivated waits a centring delay and, inside a grid activity, hits the
 * cells with a BIRD_SPEED pause between them. It then asks ActiveElementList to finish the turn.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public sealed class BoosterCommandBird : BoosterCommandHandAbstract
{
    private const float BIRD_SPEED = 0.0488666666666667f;

    [Inject]
    public ActiveElementList activeElementList { get; set; }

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
            cellList = GetRowCells(activatorCell.row);
            // An empty row rejects the activation, so the hand is never shown.
            activating = cellList.Count() > 0;
        }

        return activating;
    }

    protected override IEnumerator OnActivated()
    {
        var count = cellList.Count();
        if (count > 0)
        {
            grid.BeginActivity();

            // Shorter rows start later so they line up with a 9-cell row: with 7 cells the delay
            // is BIRD_SPEED * 2 / 2, one step; 9 or more cells give no delay.
            var delay = BIRD_SPEED * (9 - count) / 2f;
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            yield return grid.hitCells(cellList, booster, new WaitForSeconds(BIRD_SPEED));

            cellList.Clear();
            grid.EndActivity();

            activeElementList.Release();
        }
    }
}
