/*
 * Named list type for CellHolder values, adding nothing beyond List<CellHolder>.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridCellHolderList: List<CellHolder>
{
    public GridCellHolderList()
    {
    }
}
