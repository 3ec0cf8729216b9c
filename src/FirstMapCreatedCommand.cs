/*
 * With no recorded scores yet it loads the player's current level right away; otherwise it hides
 * the loading view and clears the main camera's busy flag, leaving the player on the map.
 */
using UnityEngine;

public class FirstMapCreatedCommand : LevelMapCoroutineAbstract
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public LevelLoadCommand levelLoadCommand { get; set; }
    [Inject] public LoadingViewSubject loadingViewSubject { get; set; }
    [Inject] public StatsManager statsManager { get; set; }

    public void Execute()
    {
        if(player.GetScoreList().Count == 0)
        {
            levelLoadCommand.Execute(player.LevelNumber);
        }
        else
        {
            loadingViewSubject.SetState(LoadingViewSubject.State.HIDE);
            Camera.main.GetComponent<MainCamera>().SetBusy(false);
        }
    }
}
