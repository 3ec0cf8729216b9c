/*
 * Turns the torch's flame particle objects on or off to match the element's charge, on init and on
 * every change, and hides them before destruction starts.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementTorchView : ElementViewAbstract
{
    [SerializeField]
    public Image skin;
    public ParticleSystem[] psFlames;

    void ResetView(ElementData elementData)
    {
        // Nothing changes when skin is unassigned or charge is negative. Flames show only when
        // charge equals ElementTorch.LIT_CHARGE, and any other non-negative charge hides them.
        if (skin != null && elementData.charge >= 0)
        {
            if (elementData.charge == ElementTorch.LIT_CHARGE)
            {
                for (int i = 0; i < psFlames.Length; i++)
                {
                    psFlames[i].gameObject.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < psFlames.Length; i++)
                {
                    psFlames[i].gameObject.SetActive(false);
                }
            }
        }
    }

    #region View funcs
    public override void init(ElementData elementData, GridView gridView)
    {
        base.init(elementData, gridView);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }

    public override void startDestroying()
    {
        // Flames are hidden before the base call, which by default finishes removal through the
        // grid view at once.
        for (int i = 0; i < psFlames.Length; i++)
        {
            psFlames[i].gameObject.SetActive(false);
        }

        base.startDestroying();
    }
    #endregion
}
