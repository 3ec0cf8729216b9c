using UnityEngine;

/// <summary>
/// An element view that holds the view of another element inside it (cage, steel cage, ice,
/// jelly chain, spider plank).
/// </summary>
public abstract class ElementRetainAbstractView : ElementViewAbstract
{
    private ElementViewAbstract retainedElement;

    public override void init(ElementData elementData, GridView gridView)
    {
        // A pooled view comes back still naming the child of its last use.
        retainedElement = null;
        base.init(elementData, gridView);
    }

    /// <summary>
    /// The child is moved under this view, at its centre.
    /// </summary>
    public void RetainElement(ElementViewAbstract child)
    {
        retainedElement = child;
        child.transform.SetParent(transform);
        child.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Returns the held child (null if none) and no longer holds it; the caller moves it.
    /// </summary>
    public ElementViewAbstract ReleaseElement()
    {
        ElementViewAbstract child = retainedElement;
        retainedElement = null;
        return child;
    }

    /// <summary>
    /// When this element breaks, the element it held takes over its cell (ElementCageAbstract), so
    /// the child's view is handed to this view's own parent before this view goes away, takes the
    /// cell, and ends the move the model marked it with.
    /// </summary>
    public override void startDestroying()
    {
        ElementViewAbstract child = ReleaseElement();
        if (child != null)
        {
            child.transform.SetParent(transform.parent);
            child.UpdateLocation(Holder);
            modelInterface.elementActionFinish(child.Token);
        }
        base.startDestroying();
    }
}
