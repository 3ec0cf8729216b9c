/// <summary>
/// Level difficulties are ints (IPlayer.GetLevelDifficulty); anything above NORMAL is hard.
/// </summary>
public static class LevelDifficulty
{
    public const int NORMAL = 0;
}
