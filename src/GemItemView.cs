/*
 * Shows one gem shop product and runs its in-app purchase. Start fills in the labels and registers
 * the item with the purchaser under productID. Selecting the item shows a busy shroud and starts a
 * consumable purchase, and both the success and failure methods hide the shroud again. Success
 * grants the gems, plus three boosters for the special deal pack, and logs the sale.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using TMPro;

public class GemItemView : View
{
    public enum ItemTag
    {
        IP_01, IP_02, IP_03, IP_04, IP_05, IP_06, IP_07,
        IP_S_01, IP_S_02, IP_S_03
    }

    public enum Pack
    {
        NONE, SPECIAL_DEAL
    }

    public GameObject gBusyShroud;
    public Purchaser purchaser;
    public TextMeshProUGUI txtGemAmount;
    public TextMeshProUGUI txtPrice;

    public int amount;
    public float price;
    public Pack pack = Pack.NONE;
    public ItemTag itemTag = ItemTag.IP_01;
    public string productID;

    [Inject]
    public IPlayer player { get; set; }

    [Inject]
    public PopupCommand popupCommand { get; set; }

    [Inject]
    public GemPurchaseCommand gemPurchaseCommand { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    protected override void Start()
    {
        txtGemAmount.text = "x " + amount.ToString();
        txtPrice.text = "$ " + price.ToString();
        purchaser.AddToDictionary(productID, this);
    }



    public void OnItemSelected()
    {
        gBusyShroud.SetActive(true);
        purchaser.BuyConsumable(productID);
    }

    public void OnPurchasedSucceeded()
    {
        gBusyShroud.SetActive(false);

        var gemItemData = new GemItemData(amount, price);

        if (pack == Pack.SPECIAL_DEAL)
        {
            gemItemData.boosters = new List<BoosterItemData>();
            gemItemData.boosters.Add(new BoosterItemData(BoosterType.FOX));
            gemItemData.boosters.Add(new BoosterItemData(BoosterType.BIRD));
            gemItemData.boosters.Add(new BoosterItemData(BoosterType.OCTOPUS));
        }

        gemPurchaseCommand.Execute(gemItemData);
        
        // The price is logged in hundredths, truncated to an int, together with the player's last
        // played level.
        statsManager.logPurchaseCoins((int)player.LastPlayedLevelNumber, itemTag.ToString(), amount, (int)(price * 100));
    }

    public void OnPurchaseFailed()
    {
        gBusyShroud.SetActive(false);
        popupCommand.Execute(PopupType.PURCHASE_FAILED);
    }
}
