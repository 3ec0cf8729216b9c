/*
 * A cell view that first lets the base class position it, then replaces its Image sprite with the
 * sprite CellSpriteProvider holds for the cell's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellDefaultView : CellViewAbstract
{
    [Inject]
    public CellSpriteProvider cellSpriteProvider { get; set; }

    public override void init(CellData cellData, GridView gridView)
    {
        base.init(cellData, gridView);
        setImage(cellData);
    }

    private void setImage(CellData cellData)
    {
        if (gameObject != null)
        {
            Image image = gameObject.GetComponent<Image>();
            if (image != null)
            {
                // A null result, meaning no CELL_ sprite exists for this type, leaves the prefab's
                // own sprite in place.
                Sprite sprite = cellSpriteProvider.fetch(cellData);
                if (sprite != null)
                {
                    image.sprite = sprite;
                }
            }
        }
    }
}
