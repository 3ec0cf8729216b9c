/*
 * Credits a gem pack: it adds the gems and any bundled boosters, may grant unlimited lives, then
 * swaps the open popup for a congratulations popup and saves the player's data.
 */
using System;
public sealed class GemPurchaseCommand
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public PopupGemPurchaseCongratsCommand popupGemPurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

    public void Execute(GemItemData data)
    {
        player.Gem += data.amount;

        // A null booster list means the pack gives gems only.
        if(data.boosters != null)
        {
            for(int i = 0; i < data.boosters.Count; i++)
            {
                player.IncreaseBoosterAsset(data.boosters[i].boosterType, data.boosters[i].boosterAmount);
            }
        }

        // Packs priced above 5, but not at exactly 5, also raise lives to at least 5 and start
        // unlimited lives from now.
        if(data.price > 5)
        {
            player.Life = Math.Max(player.Life, 5);
            player.LifeUnlimitedStartedTime = DateTime.Now;
            playerLifeTimer.Tick(int.MaxValue, player.LifeUnlimitedStartedTime);
        }
        
        popupDismissCommand.Execute(false);
        popupGemPurchaseCongratsCommand.Execute(data);
        databaseManager.SaveSelfData();
    }
}
