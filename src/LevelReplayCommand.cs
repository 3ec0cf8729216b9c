/*
 * Reloads the "match-game" scene in place: it unloads the active copy, loads it again additively
 * once the unload event arrives, then makes the new copy active and dismisses popups. Each handler
 * removes itself first, so it runs once per replay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class LevelReplayCommand : MatchGameCommand
{
    #region Dependencies
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    #endregion

    public override void Execute()
    {
        var scene = SceneManager.GetActiveScene();

        if (scene.name == "match-game")
        {
            LevelMapRoot.isReloading = true;

            SceneManager.sceneUnloaded += onSceneUnloaded;
            SceneManager.UnloadSceneAsync(scene);
        }
    }

    private void onSceneUnloaded(Scene scene)
    {
        SceneManager.sceneUnloaded -= onSceneUnloaded;

        SceneManager.sceneLoaded += onSceneLoaded;
        SceneManager.LoadSceneAsync("match-game", LoadSceneMode.Additive);
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= onSceneLoaded;

        if (scene.name == "match-game")
        {
            var go = GameObject.Find("Context View");

            if (go)
            {
                var root = go.GetComponent<LevelMapRoot>();

                if(root != null)
                {
                    // The coroutine runs on the new scene's root component and waits until the end
                    // of the frame before making that scene active.
                    root.StartCoroutine(setActiveScene(scene));
                }                
            }            

            popupDismissCommand.Execute(true);
        }
    }

    private IEnumerator setActiveScene(Scene scene)
    {
        yield return new WaitForEndOfFrame();

        SceneManager.SetActiveScene(scene);
    }
}
