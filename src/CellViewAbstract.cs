/*
 * Base for cell views. It keeps the grid and places the cell's GameObject at the world position
 * the grid returns for the cell's row and column.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public abstract class CellViewAbstract : View
{
    protected GridView gridView;

    public virtual void init(CellData cellData, GridView gridView)
    {
        this.gridView = gridView;
        if (gameObject != null)
        {
            // Scale and local position are reset first, so without a grid the cell still sits at
            // its parent's origin at unit scale.
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector2.zero;
            if (gridView != null)
            {
                gameObject.transform.position = gridView.convertToPosition(cellData.rc, null);
            }
        }
    }
}
