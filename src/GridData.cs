/*
 * Snapshot of board size, cells and elements. The constructor copies both sequences into new
 * lists, so later changes to the sources do not reach it.
 */
using System.Collections.Generic;

public class GridData
{
    public int rowCount;
    public int columnCount;
    public List <CellData> cells;
    public List<ElementData> elements;

    public GridData (
            int rowCount = 0,
            int columnCount = 0,
            IEnumerable<ElementData> elements = null,
            IEnumerable<CellData> cells = null)
    {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.elements = elements != null ? new List<ElementData> (elements) : new List<ElementData> ();
        this.cells = cells != null ? new List<CellData> (cells) : new List<CellData> ();
    }

    /// <summary>
    /// Returns true when cells holds no cell at any position reached by repeatedly subtracting
    /// Vector2.up while the row stays above 0. A cell at row 0 is always topmost, and each step
    /// scans the whole cell list.
    /// </summary>
    public bool IsTheTopMostCell (CellRC rc)
    {
        var nextCell = rc;
        bool hasCellAbove = false;

        while(nextCell.row > 0)
        {
            nextCell -= UnityEngine.Vector2.up;

            bool cellExists = false;
            for(int i=0; i < cells.Count; i++)
            {
                if (cells [i].rc == nextCell)
                {
                    cellExists = true;
                    break;
                }
            }

            if (cellExists)
            {
                hasCellAbove = true;
                break;
            }
        }

        if (!hasCellAbove)
            return true;

        return false;
    }
}
