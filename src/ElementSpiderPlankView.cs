/*
 * Shows a plank element with three plank objects. It hides the upper planks as charge drops and
 * plays a light or dark particle on each change. init sets the planks without particles, and
 * destruction plays the light particle before the base finish.
 */
using UnityEngine;

public sealed class ElementSpiderPlankView : ElementRetainAbstractView
{
    [SerializeField] private ParticleSystem psLight;
    [SerializeField] private ParticleSystem psDark;
    [SerializeField] private GameObject gPlank1;
    [SerializeField] private GameObject gPlank2;
    [SerializeField] private GameObject gPlank3;

    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        ResetView(elementData, false);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    /// <summary>
    /// Planks are only switched off, never back on. Charge 1 hides gPlank3, and charge 0 hides
    /// gPlank2 as well.
    /// </summary>
    private void ResetView(ElementData elementData, bool playParticle = true)
    {
        if (elementData.charge < 2)
            gPlank3.SetActive(false);

        if (elementData.charge < 1)
            gPlank2.SetActive(false);

        if (playParticle)
        {
            // Even charges such as 0 or 2 play the dark burst; odd charges play the light one.
            if (elementData.charge % 2 == 0)
            {
                psDark.Play();
            }
            else
            {
                psLight.Play();
            }
        }
    }

    protected override void onFinishDestroying()
    {
        psLight.Play();

        base.onFinishDestroying();
    }
}
