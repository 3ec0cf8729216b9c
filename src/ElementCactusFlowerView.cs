/*
 * Cactus flower drawn with sprites: the top layer shows a blue or red flower, and the back layer
 * is cleared. While the water cover is turned off, it takes the materials off the cover-mask image
 * and the top image and keeps them. Turning the cover back on puts them back, and the cover counts
 * as enabled only when no material is held.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementCactusFlowerView : ElementSimpleView
{
    [SerializeField]
    private Sprite redFlower;
    [SerializeField]
    private Sprite blueFlower;

    private Material waterCoverMaterial;
    private Material topImageMaterial;

    public ElementCactusFlowerView() : base()
    {
    }

    public override void resetSprite(ElementData elementData)
    {
        if (gameObject != null)
        {
            // Colour value 2 selects the blue flower; every other value selects the red one.
            Sprite topSprite = (elementData.color == 2 ? blueFlower : redFlower);
            setSprite(topSprite, ElementSimpleView.ImageLayer.TOP);
            // Passing null for the back layer clears it, so only the flower and the auxiliary
            // sprites show.
            setSprite(null, ElementSimpleView.ImageLayer.BACK);
            resetAuxSprites(elementData);
        }
    }

    public override bool GetWaterCoverEnabled()
    {
        // Reports the cover as disabled while either material is still held from an earlier
        // disable call.
        return base.GetWaterCoverEnabled() && waterCoverMaterial == null && topImageMaterial == null;
    }

    public override void SetWaterCoverEnabled(bool enable = true)
    {
        // Materials are only moved when a cover mask exists. Enabling restores each held material
        // and clears the field; disabling moves the image's material into the field and sets the
        // image's material to null.
        base.SetWaterCoverEnabled(enable);
        if (WaterCoverMask != null)
        {
            Image image = WaterCoverMask.GetComponent<Image>();
            if (image != null)
            {
                if (enable && waterCoverMaterial != null)
                {
                    image.material = waterCoverMaterial;
                    waterCoverMaterial = null;
                }
                else if (!enable && image.material != null)
                {
                    waterCoverMaterial = image.material;
                    image.material = null;
                }
            }
            Image topImage = getImage(ImageLayer.TOP);
            if (topImage != null)
            {
                if (enable && topImageMaterial != null)
                {
                    topImage.material = topImageMaterial;
                    topImageMaterial = null;
                }
                else if (!enable && topImage.material != null)
                {
                    topImageMaterial = topImage.material;
                    topImage.material = null;
                }
            }
        }
    }
}
