/*
 * Switches the player's map and keeps the old one as PrevMapNumber. Because the result is reset
 * first, observers are notified of SUCCEED on every call; the parameterless form re-applies the
 * current map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.impl;

public sealed class IslandLoadCommand : LevelMapCommandAbstract
{
    [Inject] public IPlayer player { get; set; }

    public void Execute()
    {
        Execute(player.MapNumber);
    }

    public void Execute(MapNumber theRequiredMap)
    {
        // Prepare this command for the next Execution.
        ResetResult();

        player.PrevMapNumber = player.MapNumber;
        player.MapNumber = theRequiredMap;

        SetResult(LevelMapCommandAbstract.Result.SUCCEED);
    }
}
