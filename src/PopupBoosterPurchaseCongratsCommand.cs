using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

/// <summary>
/// Shows the booster purchase congratulations and remembers which booster type was bought.
/// </summary>
public sealed class PopupBoosterPurchaseCongratsCommand : PopupCommand {

	private BoosterType boosterType;

	/// <summary>
	/// This is used by the hand booster purchase callback (LevelRealizePurchaseCommand) to fetch the booster type
	/// of the purchased booster.
	/// </summary>
	public BoosterType GetBoosterType() {
		return boosterType;
	}

	public void Execute(
		BoosterType thePurchasedBooster,
		int boosterAmount) {

		// Must be stored before Notify so listeners read the current purchase.
		boosterType = thePurchasedBooster;

		#region Purchase Congrats Popup
		PurchaseCongratsView purchaseCongratsView = fetchPopup(PopupType.PURCHASE_CONGRATS).GetComponent<PurchaseCongratsView>();
		purchaseCongratsView.transform.localPosition = new Vector3(purchaseCongratsView.transform.localPosition.x, purchaseCongratsView.transform.localPosition.y, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);
		#endregion

		purchaseCongratsView.ShowBoosterCongrats(boosterType, boosterAmount);
		popups.Push(purchaseCongratsView);

		// Listeners are notified only after the popup is pushed.
		Notify();
	}
}
