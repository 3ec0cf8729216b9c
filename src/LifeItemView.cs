/*
 * Shows one life pack with its life count and gem cost, filling the labels once in Start. On
 * selection it hands both values to LifePurchaseCommand.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

using TMPro;

public class LifeItemView : View
{
    public TextMeshProUGUI txtLifeAmount;
    public TextMeshProUGUI txtGemAmount;
    public int amount;
    public int gemAmount;

    [Inject]
    public LifePurchaseCommand lifePurchaseCommand { get; set; }

    protected override void Start()
    {
        txtLifeAmount.text = "x " + amount.ToString();
        txtGemAmount.text = gemAmount.ToString();
    }

    public void OnItemSelected()
    {
        lifePurchaseCommand.Execute(amount, gemAmount);
    }
}
