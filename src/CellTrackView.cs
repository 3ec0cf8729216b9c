/*
 * A track cell view that shows edge borders only where a neighbouring cell is not water. It moves
 * the shown border pieces under shared parent transforms, and on some directional track cells it
 * spawns a water cell prefab at its own position.
 */
using UnityEngine;

public class CellTrackView : CellViewAbstract
{
    private const CellType TRACK_DIR_FILTER = CellType.TRACK_LEFTWARD | CellType.TRACK_RIGHTWARD | CellType.TRACK_DOWNWARD | CellType.TRACK_UPWARD;

    public GameObject gTopBorder;
    public GameObject gTopLeftBorder;
    public GameObject gTopRightBorder;
    public GameObject gLeftBorder;
    public GameObject gRightBorder;

    [Inject]
    public WaterCellPrefabProvider waterCellPrefabProvider { get; set; }

    public void init(CellData cellData, GridView gridView, Transform parent, Transform topBorderParent, Transform topSideBorderParent)
    {
        base.init(cellData, gridView);
        // Each test converts the cell's rc to a Vector2, offsets it one unit (down, left or
        // right), and asks the grid whether that neighbour is water. A non-water neighbour means a
        // border is shown on that side.
        bool hasTopBorder = !gridView.IsWaterCell((CellRC)((Vector2)cellData.rc + Vector2.down));
        bool hasLeftBorder = !gridView.IsWaterCell((CellRC)((Vector2)cellData.rc + Vector2.left));
        bool hasRightBorder = !gridView.IsWaterCell((CellRC)((Vector2)cellData.rc + Vector2.right));
        if (hasTopBorder)
        {
            gTopBorder.SetActive(true);
            // SetParent with one argument keeps the world position, so the piece stays where the
            // prefab put it while its draw order follows the shared parent.
            gTopBorder.transform.SetParent(topBorderParent);
            // A top corner piece needs both the top border and the matching side border.
            if (hasLeftBorder)
            {
                gTopLeftBorder.SetActive(true);
                gTopLeftBorder.transform.SetParent(topBorderParent);
            }
            else
            {
                gTopLeftBorder.SetActive(false);
            }
            if (hasRightBorder)
            {
                gTopRightBorder.SetActive(true);
                gTopRightBorder.transform.SetParent(topBorderParent);
            }
            else
            {
                gTopRightBorder.SetActive(false);
            }
        }
        else
        {
            gTopBorder.SetActive(false);
            gTopLeftBorder.SetActive(false);
            gTopRightBorder.SetActive(false);
        }
        if (hasLeftBorder)
        {
            gLeftBorder.SetActive(true);
            // Side borders go under their own parent, separate from the top pieces.
            gLeftBorder.transform.SetParent(topSideBorderParent);
        }
        else
        {
            gLeftBorder.SetActive(false);
        }
        if (hasRightBorder)
        {
            gRightBorder.SetActive(true);
            gRightBorder.transform.SetParent(topSideBorderParent);
        }
        else
        {
            gRightBorder.SetActive(false);
        }
        // Water cells spawn only on TRACK cells that carry a direction flag, and only where column
        // + row is a multiple of 3. For example, (2,1) qualifies and (1,1) does not.
        if ((cellData.type & CellType.TRACK) != 0
            && (cellData.type & TRACK_DIR_FILTER) != 0
            && (cellData.rc.column + cellData.rc.row) % 3 == 0)
        {
            GameObject prefab = null;
            waterCellPrefabProvider.fetch(cellData.type, out prefab);
            if (prefab != null)
            {
                GameObject waterCell = Instantiate(prefab, parent);
                if (waterCell != null)
                {
                    // After Instantiate places the copy under parent, its world position is moved
                    // onto this cell.
                    waterCell.transform.position = transform.position;
                }
            }
        }
    }
}
