/*
 * Calendar element whose destruction takes a particle effect from a shared pool, places it at the
 * element's world position and returns it to the pool when the particles finish. The pool is
 * fetched in init using the destroy prefab and the grid's transform, so init must run before any
 * destruction. The element itself finishes destroying 0.1 s after the effect starts; the pooled
 * effect plays on independently.
 */
using strange.extensions.pool.api;
using UnityEngine;
using UnityEngine.UI;
using Path = System.IO.Path;

public sealed class ElementCalendarView : ElementViewAbstract
{
    [SerializeField]
    private Image skin;
    [SerializeField]
    private ElementDestroyView destroyPrefab;

    /// <summary>
    /// Set in init; PlayDestruction does nothing while it is null.
    /// </summary>
    private IPool<GameObject> elementDestroyViewPool;

    public ElementCalendarView() : base()
    {
    }

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    [Inject]
    public ElementDestroyViewPoolStore elementDestroyViewPoolStore { get; set; }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        ResetSkin(elementData);
        // The pool is obtained per prefab with the grid's transform, so the pooled effects are
        // placed under the grid.
        elementDestroyViewPool = elementDestroyViewPoolStore.GetPool(destroyPrefab, gridView.transform, 0);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetSkin(elementData);
        base.onChanged(elementData);
    }

    private void PlayDestruction()
    {
        if (elementDestroyViewPool != null)
        {
            GameObject destroyViewObject = elementDestroyViewPool.GetInstance();
            if (destroyViewObject != null)
            {
                // World position is used because the pooled object sits under the grid, not under
                // this element's parent.
                destroyViewObject.transform.position = transform.position;
                ElementDestroyView destroyView = destroyViewObject.GetComponent<ElementDestroyView>();
                if (destroyView != null)
                {
                    destroyView.Play();
                    // The instance goes back to the pool only after ElementDestroyView reports
                    // that its particles have died out.
                    destroyView.OnComplete(() => {
                        elementDestroyViewPool.ReturnInstance(destroyViewObject);
                    });
                }
            }
        }
    }

    private void SetSkin(Sprite sprite)
    {
        if (skin != null)
        {
            skin.enabled = (sprite != null);
            skin.sprite = sprite;
        }
    }

    private void ResetSkin(ElementData elementData)
    {
    }

    public override void startDestroying()
    {
        PlayDestruction();
        // The view finishes 0.1 s after the effect starts; the effect belongs to the pool, so it
        // keeps playing after this element is gone.
        Invoke("onFinishDestroying", 0.1f);
    }
}
