/// <summary>
/// Leaving a level costs the player one life.
/// </summary>
public sealed class LevelEscapeCommand
{
    [Inject] public IPlayer player{ get; set; }

    public void Execute()
    {
        player.DecreaseLife();
    }
}
