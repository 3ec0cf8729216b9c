/*
 * Shows a stone rock through one skin Image whose sprite follows the element's charge. Each change
 * shakes the skin sideways and plays one of four break particles.
 */
using DG.Tweening;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementStoneRockView : ElementViewAbstract
{
    [SerializeField] private Image skin;
    [SerializeField] private ParticleSystem psDestroy01, psDestroy02, psDestroy03, psDestroy04;

    [Inject] public ElementSpriteProvider elementSpriteProvider { get; set; }

    private float skinStartingLocalPositionX;

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        resetSprite(elementData);
        // Stored at init so every shake is measured from this x, even when a new hit starts
        // mid-shake.
        skinStartingLocalPositionX = skin.transform.localPosition.x;
    }

    public override void onChanged(ElementData elementData)
    {
        resetSprite(elementData);

        var sequence = DOTween.Sequence();
        // Four 0.06-second steps: -2, +2, -2, then back to the start, about 0.24 seconds in total.
        sequence.Append(skin.transform.DOLocalMoveX(skinStartingLocalPositionX - 2f, 0.06f)).Append(skin.transform.DOLocalMoveX(skinStartingLocalPositionX + 2f, 0.06f))
                .Append(skin.transform.DOLocalMoveX(skinStartingLocalPositionX - 2f, 0.06f)).Append(skin.transform.DOLocalMoveX(skinStartingLocalPositionX, 0.06f));

        base.onChanged(elementData);

        // Charges 3 down to 0 pick psDestroy01 through psDestroy04; any other charge plays none.
        if (elementData.charge == 3) psDestroy01.Play();
        else if (elementData.charge == 2) psDestroy02.Play();
        else if (elementData.charge == 1) psDestroy03.Play();
        else if (elementData.charge == 0) psDestroy04.Play();
    }

    public void resetSprite(ElementData elementData)
    {
        if (gameObject != null && skin != null)
        {
            skin.sprite = elementSpriteProvider.fetch(elementData);
        }
    }
}
