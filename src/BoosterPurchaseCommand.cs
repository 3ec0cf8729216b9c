/// <summary>
/// Spends gems on boosters. With too few gems it only opens the gem shop. Otherwise it deducts the
/// price, credits the boosters, stores the amount in BoosterShopView's static field, logs the
/// purchase, replaces the open popup with a congratulations popup and saves.
/// </summary>
public sealed class BoosterPurchaseCommand
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

    public void Execute(BoosterItemData data)
    {
        // Equal gems are enough: 10 gems against a 10-gem price passes and leaves 0.
        if (player.Gem < data.gemAmount)
        {
            popupCommand.Execute(PopupType.GEM_SHOP);
        }
        else
        {
            player.Gem -= data.gemAmount;
            player.IncreaseBoosterAsset(data.boosterType, data.boosterAmount);

            BoosterShopView.boosterAmount = data.boosterAmount;

            statsManager.logPurchaseBoosters((int)player.LevelNumber, data.boosterType, data.boosterAmount, data.gemAmount);

            popupDismissCommand.Execute(false);
            popupBoosterPurchaseCongratsCommand.Execute(data.boosterType, data.boosterAmount);
            databaseManager.SaveSelfData();
        }

    }
}
