/*
 * Unloads the active scene only when it is "match-game"; the unload handler just detaches itself,
 * so nothing else follows the unload.
 */
using UnityEngine.SceneManagement;

public sealed class LevelRollbackCommand : MatchGameCommand
{
    public override void Execute()
    {
        var scene = SceneManager.GetActiveScene();

        if(scene.name == "match-game")
        {
            SceneManager.sceneUnloaded += onSceneUnloaded;
            SceneManager.UnloadSceneAsync(scene);
        }        
    }

    private void onSceneUnloaded(Scene scene)
    {
        SceneManager.sceneUnloaded -= onSceneUnloaded;
    }
}
