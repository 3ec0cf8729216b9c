/// <summary>
/// Refreshes the player's lives; AddOneLife adds one life before refreshing.
/// </summary>
public sealed class LifeUpdateCommand
{
    [Inject] public IPlayer player { get; set; }

	public void Execute()
	{
        player.RefreshLife(true);
    }

    public void AddOneLife()
    {
        player.AddLife(1);
        Execute();
    }
}
