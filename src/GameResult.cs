/// <summary>
/// How a level ended, as GameOverCommand receives it.
/// </summary>
public enum GameResult
{
    LEVEL_COMPLETED,
    LEVEL_FAILED,
}
