/// <summary>
/// Adds a booster type to the player's pre-level booster list, or removes it when enable is false.
/// </summary>
public sealed class PreLevelBoosterEnableCommand : LevelMapCoroutineAbstract
{
    [Inject] public IPlayer player { get; set; }

    public void Execute(BoosterType boosterType, bool enable = true)
    {
        if (enable)
        {
            player.AddToPreLevelBoosterList(boosterType);
        }
        else
        {
            player.RemoveFromPreLevelBoosterList(boosterType);
        }
    }
}
