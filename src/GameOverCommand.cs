using System.Linq;
using UnityEngine;

/// <summary>
/// Ends the level: the score and the stars it earned are kept as the last played ones, the result
/// is posted to the stats and, for a win, to the backend, and the result popup opens. The popup for
/// LEVEL_COMPLETED keeps a new best score and stars.
/// </summary>
public sealed class GameOverCommand : MatchGameCommand
{
    #region Dependencies
    [Inject] public ScoreMeter scoreMeter { get; set; }
    [Inject] public LevelConfig levelConfig { get; set; }
    [Inject] public LevelObjectiveInterface levelObjective { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    #endregion

    public void Execute(GameResult result)
    {
        var completed = result == GameResult.LEVEL_COMPLETED;
        var level = (int)player.LevelNumber;
        var score = scoreMeter.playerScore.Amount;
        // One star for each star score reached.
        var stars = levelConfig.Data.starScores.Count(starScore => score >= starScore);

        player.LastPlayedScore = score;
        player.LastPlayedStars = stars;
        player.SuccessfullyBeatLastLevel = completed;

        // What each of up to four goals still lacked, and the moves left before the bonus.
        var goals = levelObjective.ToLevelObjectiveData().goals;
        var left = new int[4];
        for (int i = 0; i < left.Length && i < goals.Length; i++)
        {
            left[i] = Mathf.Max(0, goals[i].plan - goals[i].fact);
        }

        if (completed)
        {
            statsManager.logWinLevel(level);
            statsManager.logLevelScores(level, stars, score);
            databaseManager.SaveLevelScore(level, score, stars);
        }
        statsManager.logLevelDataLeft(completed ? 1 : 0, level, completed ? player.RemainderMoves : player.Moves, left[0], left[1], left[2], left[3]);

        popupCommand.Execute(completed ? PopupType.LEVEL_COMPLETED : PopupType.LEVEL_FAILED);
    }
}
