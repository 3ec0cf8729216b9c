using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Payout views under the grid, made from the payout prefab and used again once they have hidden
/// themselves at the end of their show.
/// </summary>
public sealed class ElementPayoutPool
{
    private Transform parent;
    private GameObject prefab;
    private List<ElementPayoutView> payoutViews = new List<ElementPayoutView>();

    public void init(Transform parent)
    {
        this.parent = parent;
        prefab = Resources.Load<GameObject>(Path.Combine(ViewConstant.PREFAB_FOLDER, ViewConstant.ELEMENT_PAYOUT_VIEW_PREFAB));
    }

    /// <summary>
    /// A hidden view when there is one, otherwise a new one; its text takes the colour of the
    /// element that paid out. Null when none is free and the prefab is missing or init has not
    /// run.
    /// </summary>
    public ElementPayoutView GetInstance(CellRC rc, ElementDescriptor descriptor)
    {
        ElementPayoutView payoutView = payoutViews.Find(view => view != null && !view.gameObject.activeSelf);
        if (payoutView == null && prefab != null)
        {
            payoutView = Object.Instantiate(prefab, parent).GetComponent<ElementPayoutView>();
            if (payoutView != null)
            {
                payoutViews.Add(payoutView);
            }
        }
        if (payoutView != null)
        {
            payoutView.txtAmount.color = Utils.GetElementColor((ElementColor)descriptor.color);
        }
        return payoutView;
    }
}
