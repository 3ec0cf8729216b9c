/*
 * Checks that the player has lives before a level starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.impl;

public sealed class LevelRequestCommand : LevelMapCommandAbstract
{
	[Inject] public IPlayer player { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }


	public void Execute()
	{
        // Prepare this command for the next Execution.
        ResetResult();

		// With no lives it opens the life shop and leaves the result at NONE, so observers get no
		// notification.
		if (player.Life == 0)
		{
            popupCommand.Execute(PopupType.LIFE_SHOP);
		}
		else
		{
			SetResult(LevelMapCommandAbstract.Result.SUCCEED);
		}
	}
}
