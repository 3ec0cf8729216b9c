/*
 * Bush or flowering bush whose idle pose depends on its charge. At charge 1 it shows the flower;
 * when the charge drops to 0 it plays a flower-hit clip and particles. On destruction it turns on
 * its destroy particles and hands off to the base destruction 0.1 s later.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementBushView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private ParticleSystem psBushDestroy;
    [SerializeField]
    private ParticleSystem psFlowerBushDestroy;

    public ElementBushView() : base()
    {
    }

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);

        if (skeletonGraphic != null)
        {
            // Charge 1 shows the flower pose; any other charge, including 0, shows the plain bush.
            // Neither clip loops.
            if (elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "flower idle", false);
            }
            else
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "bush idle", false);
            }
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // Charge 0 plays the hit clip and flower particles before the base handles the change;
        // both the skeleton and the particle system must be assigned.
        if (elementData.charge == 0)
        {
            if (skeletonGraphic != null && psFlowerBushDestroy != null)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "flower hit", false);
                psFlowerBushDestroy.gameObject.SetActive(true);
                psFlowerBushDestroy.Play();
            }
        }
        base.onChanged(elementData);
    }

    public override void startDestroying()
    {
        if (psBushDestroy != null)
        {
            psBushDestroy.gameObject.SetActive(true);
        }
        // Invoke finds the method by name, so the string must match the private Destroy below. The
        // 0.1 s delay lets the particles start before the base destruction runs.
        Invoke("Destroy", 0.1f);
    }

    private void Destroy()
    {
        base.startDestroying();
    }
}
