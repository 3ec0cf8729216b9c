/// <summary>
/// Buys lives with gems. Too few gems opens the gem shop; otherwise it adds the lives, deducts the
/// price, refreshes the life state, replaces the open popup with a congratulations popup and saves
/// the player's data.
/// </summary>
public sealed class LifePurchaseCommand
{
    [Inject] public IPlayer player { get; set; }
	[Inject] public PopupCommand popupCommand { get; set; }
	[Inject] public PopupLifePurchaseCongratsCommand popupLifePurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }

    [Inject] public LifeUpdateCommand lifeUpdateCommand { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

    public void Execute(int lifeAmount, int priceInGem)
    {
        if(player.Gem < priceInGem)
        {
            popupCommand.Execute(PopupType.GEM_SHOP);
        }
        else
        {
            player.AddLife(lifeAmount);
            player.Gem -= priceInGem;
            lifeUpdateCommand.Execute();

            popupDismissCommand.Execute(false);
            popupLifePurchaseCongratsCommand.Execute(lifeAmount);
            databaseManager.SaveSelfData();
        }
        
    }
}
