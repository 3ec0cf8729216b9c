using UnityEngine;

/// <summary>
/// Buys extra moves from the OUT_OF_MOVES popup at the price it shows, 30 gems doubled for each
/// purchase already made in the level. With too few gems the gem shop opens and nothing changes.
/// </summary>
public sealed class AddMovesCommand : MatchGameCommand
{
    private const int EXTRA_MOVES = 5;

    #region Dependencies
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    #endregion

    public override void Execute()
    {
        int price = 30 * (int)Mathf.Pow(2f, (float)player.extraMovesCount);
        if (player.Gem < price)
        {
            popupCommand.Execute(PopupType.GEM_SHOP);
        }
        else
        {
            player.Gem -= price;
            player.Moves = player.Moves + EXTRA_MOVES;
            player.extraMovesCount++;
            viewInterface.onPlayerMovesChanged(player.Moves);

            statsManager.logPurchaseMoves((int)player.LevelNumber, EXTRA_MOVES, price);

            popupDismissCommand.Execute(false);
            grid.Enabled = true;
        }
    }
}
