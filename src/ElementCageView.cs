/*
 * Cage view that spawns a blast effect where it stood and then runs the base destruction.
 */
using System.IO;
using UnityEngine;

public sealed class ElementCageView : ElementRetainAbstractView
{
    public ElementCageView() : base()
    {

    }

    public override void startDestroying()
    {
        // The blast prefab is loaded from Resources at "prefab/cage-destroy" on every destruction.
        GameObject destroyPrefab = Resources.Load<GameObject>(Path.Combine("prefab", "cage-destroy"));
        // The blast shares the cage's parent, so copying localPosition places it exactly over the
        // cage.
        GameObject blastInstance = Instantiate(destroyPrefab, transform.parent);
        blastInstance.transform.localPosition = transform.localPosition;

        base.startDestroying();
    }
}
