/*
 * Shows the purchase congrats popup for a life amount at the usual stacked depth and pushes it for
 * dismissal; no player values change here.
 */
using UnityEngine;
using DG.Tweening;

public class PopupLifePurchaseCongratsCommand : PopupCommand
{
	public void Execute(int lifeAmount)
	{
		PurchaseCongratsView purchaseCongratsView = fetchPopup(PopupType.PURCHASE_CONGRATS).GetComponent<PurchaseCongratsView>();
		purchaseCongratsView.transform.localPosition = new Vector3(purchaseCongratsView.transform.localPosition.x, purchaseCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

		purchaseCongratsView.ShowLifeCongrats(lifeAmount);
		popups.Push(purchaseCongratsView);
	}
}
