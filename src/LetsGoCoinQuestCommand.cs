/*
 * Flies the map toward the first uncollected coin quest level, or to the newest playable level if
 * that quest level isn't reached yet. With 4 scores and a quest level valued 9, 4 < 8, so level
 * value 5 is chosen.
 */
using UnityEngine;
using DG.Tweening;

public sealed class LetsGoCoinQuestCommand
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public IslandMapSubject islandMapSubject { get; set; }

    public void Execute()
    {
        LevelNumber nextQuestLevel = LevelNumber.NONE;

        for (int i = 0; i < player.coinQuest.collects.Count; i++)
        {
            if (!player.coinQuest.collects[i])
            {
                nextQuestLevel = player.coinQuest.levels[i];
                break;
            }
        }

        if (player.GetScoreList().Count < (int)nextQuestLevel - 1)
        {
            player.LevelNumber = (LevelNumber)(player.GetScoreList().Count + 1);
        }
        else
        {
            player.LevelNumber = nextQuestLevel;
        }

        islandMapSubject.SetState(IslandMapSubject.State.FLY_TO_LEVEL);
    }
}
