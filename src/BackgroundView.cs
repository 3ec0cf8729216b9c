/*
 * Sizes a background image from its parent's height at a 3:4 width-to-height ratio, and picks its
 * sprite from the map number.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundView : View
{
    public Image background;
    public Sprite[] sprites;

    protected override void Start()
    {
        RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
        // A parent 1600 units tall gives an image 1200 wide and 1600 high.
        background.rectTransform.sizeDelta = new Vector2(parentRect.rect.height * 0.75f, parentRect.rect.height);
    }

    public void onLevelInitialized(MapNumber mapNumber)
    {
        // Map numbers count from 1 and clamp to the last sprite. With 3 sprites, map 2 gives index
        // 1, and map 5 gives min(3,5)-1 = 2.
        int spriteIndex = Mathf.Min(sprites.Length, (int)mapNumber) - 1;
        background.sprite = sprites[spriteIndex];
    }
}
