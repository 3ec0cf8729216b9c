/// <summary>
/// NOT_SET is 0, the status before any coin quest was given.
/// </summary>
public enum CoinQuestStatus
{
    NOT_SET,
    NOT_PARTICIPATED,
    AVAILABLE,
    REWARDED,
}
