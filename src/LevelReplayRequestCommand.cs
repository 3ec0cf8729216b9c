/// <summary>
/// Opens the life shop when the player has no lives left; otherwise tells the view the replay
/// prompt was dismissed.
/// </summary>
public sealed class LevelReplayRequestCommand : MatchGameCommand
{
    #region Dependencies
    [Inject] public PopupCommand popupCommand { get; set; }
    #endregion

    public override void Execute()
    {
        if (player.Life == 0)
        {
            popupCommand.Execute(PopupType.LIFE_SHOP);
        }
        else
        {
            viewInterface.onLevelReplayDismissed();
        }
    }
}
