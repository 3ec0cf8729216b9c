/*
 * Snapshot of a grid cell's type and row-column position, copied from a Grid.Cell.
 */
using System;

public struct CellData
{
    public CellType type;
    public CellRC rc;

    public CellData(Grid.Cell cell)
    {
        type = cell.Type;
        rc = cell.RC;
    }
}
