/*
 * Picks the LevelNumber valued one above the number of scored levels (7 scores gives 8) and flies
 * the map to it.
 */
using UnityEngine;
using DG.Tweening;

public sealed class GoToHighestLevelCommand
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public IslandMapSubject islandMapSubject { get; set; }

    public void Execute()
    {
        player.LevelNumber = (LevelNumber)(player.GetScoreList().Count + 1);
        islandMapSubject.SetState(IslandMapSubject.State.FLY_TO_LEVEL);
    }
}
