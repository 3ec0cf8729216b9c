using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.impl;
using System.Collections;

public sealed class LevelLoadCommand : LevelMapCommandAbstract
{
    [Inject] public IPlayer player { get; set; }
    [Inject] public LevelConfig levelConfig { get; set; }

    private LevelNumber levelNumber;

    public void Execute(LevelNumber theRequiredLevel)
    {
        this.levelNumber = theRequiredLevel;

        // Prepare this command for the next Execution.
        ResetResult();

        // The scene loads only when the config loads; on failure the result stays NONE and
        // observers are not notified.
        bool successfullyLoadedTheLatestConfigFile = levelConfig.Load(this.levelNumber, player.GetTestGroup());
        if (successfullyLoadedTheLatestConfigFile)
        {
            player.SetLastPlayedLevelNumber(this.levelNumber);
            player.SuccessfullyBeatLastLevel = false;

            // Subscribed before LoadScene so the callback cannot be missed. It unsubscribes itself
            // on the first load event, even when that event is for another scene.
            SceneManager.sceneLoaded += onSceneLoaded;
            SceneManager.LoadScene("match-game", LoadSceneMode.Additive);
            SetResult(LevelMapCommandAbstract.Result.SUCCEED);
        }
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= onSceneLoaded;

        if (scene.name == "match-game")
        {
            // Now we can set the player's level number since the facade will be loaded
            player.LevelNumber = levelNumber;
            StartCoroutine(SetActiveScene(scene));
        }
    }

    IEnumerator SetActiveScene(Scene scene)
    {
        // Waiting until the end of the frame lets the newly loaded scene finish before it is made
        // the active scene.
        yield return new WaitForEndOfFrame();
        // Set the scene active so its loaded objects go into it. Otherwise, since streamed from another context, they can potentially end up in the level map context
        SceneManager.SetActiveScene(scene);
    }

    public LevelNumber GetLevelNumber()
    {
        return this.levelNumber;
    }
}
