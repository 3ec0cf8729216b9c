/*
 * Shows one booster pack's count and gem price. When the pack is selected, it runs the purchase
 * command for that pack using the booster type stored statically on the shop.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TMPro;
using MovementEffects;
using UnityEngine.UI;
using DG.Tweening;

public class BoosterItemView : View 
{
	public TextMeshProUGUI txtBoosterAmount;
	public TextMeshProUGUI txtGemAmount;

	public int amount		= 0;
	public int gemAmount		= 0;

	[Inject]
	public BoosterPurchaseCommand boosterPurchaseCommand { get; set; }

	protected override void Start()
	{
		base.Start();

		// Start adds an "x " prefix, while SetAmount writes the bare number.
		txtBoosterAmount.text = "x " + amount;
		txtGemAmount.text = "" + gemAmount;
	}

	public void SetAmount(int amount)
	{
		this.amount = amount;
		txtBoosterAmount.text = "" + amount;
	}

	public void SetGemAmount(int gemAmount)
	{
		this.gemAmount = gemAmount;
		txtGemAmount.text = "" + gemAmount;
	}

	public void OnItemSelected()
	{
		// The booster type is read from the shop's static field at tap time, so the shop must have
		// set it first.
		boosterPurchaseCommand.Execute(new BoosterItemData(BoosterShopView.boosterType, amount, gemAmount));
	}
}
