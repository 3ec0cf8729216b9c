/*
 * Draws a grid element from two stacked UI images: a top sprite for the element itself and a back
 * sprite for its option. Both come from the injected ElementSpriteProvider, and resetSprite
 * fetches them from init and again from onChanged. resetSprite also moves the water-cover spine
 * child and the shadow to suit each element type and color. On destruction the view takes an
 * effect instance from a pool, plays it at the element's position and, when one played, delays
 * onFinishDestroying with a short coroutine. The water-cover overrides move both images under the
 * mask and back, and Remove gives feather elements their own fly-to-target animation.
 */
using DG.Tweening;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using UnityEngine;
using UnityEngine.UI;

public class ElementSimpleView : ElementViewAbstract
{
    /// <summary>
    /// Picks which of the two image objects getImageGameObject, getImage and setSprite act on. TOP
    /// is the default for all three.
    /// </summary>
    public enum ImageLayer
    {
        TOP,
        BACK
    }

    private const int DESTROY_VIEW_POOL_CAPACITY = 27;
    [SerializeField] public GameObject BackImage;

    [SerializeField] public GameObject TopImage;

    [SerializeField] private ElementDestroyView destroyPrefab;

    private IPool<GameObject> elementDestroyViewPool;

    /// <summary>
    /// Applied by init only to SIMPLE elements. It enlarges x and y slightly and leaves z
    /// unchanged.
    /// </summary>
    private Vector3 myScale = new Vector3(1.05f, 1.05f, 1f);

    [Inject] public ElementSpriteProvider elementSpriteProvider { get; set; }

    /// <summary>
    /// Source of the destroy-effect pool, which init looks up each time it runs.
    /// </summary>
    [Inject] public ElementDestroyViewPoolStore elementDestroyViewPoolStore { get; set; }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        // Only SIMPLE elements get the enlarged scale; other types keep the prefab's scale.
        if (elementData.type == ElementType.SIMPLE)
        {
            transform.localScale = myScale;
        }

        resetSprite(elementData);
        // The pool is looked up for destroyPrefab and the grid's transform. If it stays null,
        // PlayDestructionAnimation returns 0 and destruction finishes at once.
        elementDestroyViewPool = elementDestroyViewPoolStore.GetPool(destroyPrefab, gridView.transform, 0);
    }

    public override void onChanged(ElementData elementData)
    {
        // Sprites are refreshed before the base handling runs, so the new type, color or charge is
        // already on the images by then.
        resetSprite(elementData);
        base.onChanged(elementData);
    }

    /// <summary>
    /// Returns how long startDestroying should wait before finishing. The wait is 0.1 seconds when
    /// an effect instance was taken from the pool, had an ElementDestroyView and was started;
    /// otherwise it is 0.
    /// </summary>
    private float PlayDestructionAnimation()
    {
        var destructionAnimationDelay = 0f;
        if (elementDestroyViewPool != null)
        {
            var elementDestroyInstance = elementDestroyViewPool.GetInstance();
            if (elementDestroyInstance != null)
            {
                // The effect is placed at this element's world position.
                elementDestroyInstance.transform.position = transform.position;
                var elementDestroyView = elementDestroyInstance.GetComponent<ElementDestroyView>();
                if (elementDestroyView != null)
                {
                    elementDestroyView.Play();
                    // The completion callback hands the instance back to the pool, so each played
                    // effect is returned once it finishes.
                    elementDestroyView.OnComplete(() =>
                    {
                        elementDestroyViewPool.ReturnInstance(elementDestroyInstance);
                    });
                    destructionAnimationDelay = 0.1f;
                }
            }
        }

        return destructionAnimationDelay;
    }

    /// <summary>
    /// Maps a layer to its serialized object. A null field gives null, which getImage and setSprite
    /// pass over.
    /// </summary>
    protected virtual GameObject getImageGameObject(ImageLayer imageLayer = ImageLayer.TOP)
    {
        GameObject ret = null;
        switch (imageLayer)
        {
            case ImageLayer.BACK:
                ret = BackImage;
                break;
            case ImageLayer.TOP:
                ret = TopImage;
                break;
        }

        return ret;
    }

    public virtual Image getImage(ImageLayer imageLayer = ImageLayer.TOP)
    {
        Image ret = null;
        var go = getImageGameObject(imageLayer);
        if (null != go)
        {
            // Null when the object has no Image component; callers then change nothing.
            ret = go.GetComponent<Image>();
        }

        return ret;
    }

    public virtual void setSprite(Sprite sprite, ImageLayer imageLayer = ImageLayer.TOP)
    {
        var imgComp = getImage(imageLayer);
        if (null != imgComp)
        {
            // A null sprite disables the Image instead of leaving it drawn with no sprite. This is
            // how the back layer vanishes for elements without an option.
            imgComp.enabled = null != sprite;
            imgComp.sprite = sprite;
        }
    }

    public virtual void resetSprite(ElementData elementData)
    {
        if (gameObject != null)
        {
            // The top layer shows the element's own type, color and charge. The back layer shows
            // the option's sprite, or nothing when the option type is NONE.
            var sprite = elementSpriteProvider.fetch(elementData);
            setSprite(sprite, ImageLayer.TOP);
            Sprite bgSprite = null;
            if (elementData.option.type != ElementType.NONE)
            {
                bgSprite = elementSpriteProvider.fetch(elementData.option);
            }

            setSprite(bgSprite, ImageLayer.BACK);

            // Aux placement runs last, after both layers are set. It runs even when fetch returned
            // null.
            resetAuxSprites(elementData);
        }
    }

    /// <summary>
    /// Tunes the water-cover spine child and the shadow for each element using hand-set anchor
    /// positions, scales and sizes. In both blocks the type checks come first and the color checks
    /// after, so a red CAGE takes the CAGE values.
    /// </summary>
    public void resetAuxSprites(ElementData elementData)
    {
        if (WaterCoverImage != null)
        {
            // Only a direct child named "spine" is adjusted. Without it the water-cover part is
            // skipped, but the shadow is still handled.
            var childSkeletonGraphicTrans = WaterCoverImage.transform.Find("spine");
            if (childSkeletonGraphicTrans != null)
            {
                var childSkeletonGraphicRectTrans = childSkeletonGraphicTrans.GetComponent<RectTransform>();

                if (elementData.type == ElementType.BOOSTER_SUPER_COLOR)
                {
                    // This branch sets only the position, so the spine child keeps whatever scale
                    // it had before.
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0.5f, -24f);
                }
                else if (elementData.type == ElementType.CAGE)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0.4f, -26.5f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.108f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.RED)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(1f, -25f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.09f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.BLUE)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0f, -26.5f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.095f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.GREEN)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0f, -24f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.068f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.ORANGE)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0.4f, -23f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.088f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.PURPLE)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0.7f, -24.5f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.07f, 0.1f, 1f);
                }
                else if (elementData.color == (int)ElementColor.YELLOW)
                {
                    childSkeletonGraphicRectTrans.anchoredPosition = new Vector2(0f, -22f);
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.097f, 0.1f, 1f);
                }
                else
                {
                    // The fallback for other colors sets only the scale and keeps the current
                    // anchored position.
                    childSkeletonGraphicRectTrans.transform.localScale = new Vector3(0.107f, 0.1f, 1f);
                }
            }
        }

        if (ShadowImage != null)
        {
            // As first sibling, the shadow is drawn before, and so under, the element's other
            // children.
            ShadowImage.transform.SetAsFirstSibling();
            var shadowImageRectTrans = ShadowImage.GetComponent<RectTransform>();

            // Same precedence as above: BOOSTER_SUPER_COLOR, CAGE and KAKAPO_FEATHER by type, then
            // by color, then a default.
            if (elementData.type == ElementType.BOOSTER_SUPER_COLOR)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -22.8f);
                shadowImageRectTrans.sizeDelta = new Vector2(36f, 7f);
            }
            else if (elementData.type == ElementType.CAGE)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -18.6f);
                shadowImageRectTrans.sizeDelta = new Vector2(44f, 7f);
                ShadowImage.transform.SetAsFirstSibling();
            }
            else if (elementData.type == ElementType.KAKAPO_FEATHER)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(-1f, -24.4f);
                shadowImageRectTrans.sizeDelta = new Vector2(44f, 5f);
                ShadowImage.transform.SetAsFirstSibling();
            }
            else if (elementData.color == (int)ElementColor.RED)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -15.3f);
                shadowImageRectTrans.sizeDelta = new Vector2(37f, 7f);
            }
            else if (elementData.color == (int)ElementColor.BLUE)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -20f);
                shadowImageRectTrans.sizeDelta = new Vector2(40f, 7f);
            }
            else if (elementData.color == (int)ElementColor.GREEN)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -20.5f);
                shadowImageRectTrans.sizeDelta = new Vector2(36f, 7f);
            }
            else if (elementData.color == (int)ElementColor.ORANGE)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -20f);
                shadowImageRectTrans.sizeDelta = new Vector2(40f, 7f);
            }
            else if (elementData.color == (int)ElementColor.PURPLE)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -22f);
                shadowImageRectTrans.sizeDelta = new Vector2(40f, 7f);
            }
            else if (elementData.color == (int)ElementColor.YELLOW)
            {
                shadowImageRectTrans.anchoredPosition = new Vector2(0f, -17.9f);
                shadowImageRectTrans.sizeDelta = new Vector2(36f, 7f);
            }
            else
            {
                // The default position matches the KAKAPO_FEATHER branch; only the size differs.
                shadowImageRectTrans.anchoredPosition = new Vector2(-1f, -24.4f);
                shadowImageRectTrans.sizeDelta = new Vector2(35f, 6.84f);
            }
        }
    }

    /// <summary>
    /// A positive delay means an effect is playing, so onFinishDestroying is postponed by that many
    /// seconds. With 0 it runs in this same call.
    /// </summary>
    public override void startDestroying()
    {
        var playParticleDuration = PlayDestructionAnimation();

        if (playParticleDuration > 0)
        {
            StartCoroutine(CoroutineCompleteDestruction(playParticleDuration));
        }
        else
        {
            onFinishDestroying();
        }
    }

    /// <summary>
    /// Runs on this view's MonoBehaviour, so Unity stops it if the object is deactivated or
    /// destroyed before the wait ends.
    /// </summary>
    private System.Collections.IEnumerator CoroutineCompleteDestruction(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);

        onFinishDestroying();
    }

    /// <summary>
    /// Moves both images under the water mask after the base has shown the cover. Top moves first
    /// and Back second, each made first sibling, so Back ends up first and is drawn under Top.
    /// Swapping the two blocks would draw Back over Top.
    /// </summary>
    protected override void showWaterCover()
    {
        base.showWaterCover();

        if (WaterCoverMask != null)
        {
            if (TopImage != null)
            {
                TopImage.transform.SetParent(WaterCoverMask.transform);
                TopImage.transform.SetAsFirstSibling();
            }

            if (BackImage != null)
            {
                BackImage.transform.SetParent(WaterCoverMask.transform);
                BackImage.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Reverses showWaterCover, returning both images to this view in the same order. Back again
    /// sits under Top at the front of the child list.
    /// </summary>
    protected override void hideWaterCover()
    {
        base.hideWaterCover();

        if (WaterCoverMask != null)
        {
            if (TopImage != null)
            {
                TopImage.transform.SetParent(transform);
                TopImage.transform.SetAsFirstSibling();
            }

            if (BackImage != null)
            {
                BackImage.transform.SetParent(transform);
                BackImage.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Returns true when this view runs its own removal animation and calls
    /// gridView.CompleteElementRemove itself. Otherwise it defers to base.Remove and returns that
    /// result.
    /// </summary>
    public override bool Remove()
    {
        var shouldPlayCustomAnimation = false;

        // Only KAKAPO_FEATHER elements fly to a target, and only when the grid gives a position
        // for TargetElementToken.
        if (ElementType == ElementType.KAKAPO_FEATHER)
        {
            var endPositionNullable = gridView.GetElementPosition(TargetElementToken);
            if (endPositionNullable != null)
            {
                // As last sibling, the feather is drawn over the other elements during its flight.
                transform.SetAsLastSibling();
                var scaleTween = transform.DOScale(Vector3.one * 1.2f, 0.3f).SetEase(Ease.OutSine);
                var sequence = DOTween.Sequence();
                // The target is read once here. If that element moves later, the feather still
                // flies to this point.
                var x = endPositionNullable.Value.x;
                var y = endPositionNullable.Value.y;
                sequence.Append(scaleTween).AppendCallback(() =>
                {
                    // Different eases on X and Y bend the path into a curve, while the feather
                    // shrinks to 0.4 over the same 0.7 seconds. With the 0.3-second grow before
                    // it, the whole removal takes about 1 second.
                    var moveXTween = transform.DOMoveX(x, 0.7f).SetEase(Ease.OutSine);
                    var moveYTween = transform.DOMoveY(y, 0.7f).SetEase(Ease.InSine);
                    var shrinkTween = transform.DOScale(Vector3.one * 0.4f, moveXTween.Duration())
                        .SetEase(Ease.InSine);

                    var sequence2 = DOTween.Sequence();
                    // CompleteElementRemove is called only after the move and shrink have all
                    // finished.
                    sequence2
                        .Append(moveXTween)
                        .Join(moveYTween)
                        .Join(shrinkTween)
                        .AppendCallback(() => { gridView.CompleteElementRemove(this); });
                });

                shouldPlayCustomAnimation = true;
            }
        }

        if (!shouldPlayCustomAnimation)
        {
            shouldPlayCustomAnimation = base.Remove();
        }

        return shouldPlayCustomAnimation;
    }
}
