/// <summary>
/// Clears the hand booster selection once the work on the grid is done, so a used booster is no
/// longer armed.
/// </summary>
public sealed class HandBoosterClearCommand : MatchGameCommand
{
    [Inject] public HandBoosterSelection handBoosterSelection { get; set; }

    public void onFinish()
    {
        handBoosterSelection.clear();
    }
}
