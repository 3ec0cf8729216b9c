/*
 * Opens the detail popup for an unlocked level, or reports FAILED for a locked one without
 * changing anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.impl;

public sealed class LevelOpenCommand : LevelMapCommandAbstract
{
	[Inject] public IPlayer player { get; set; }
	[Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    
    public void Execute(LevelNumber levelNumber)
	{
        // Prepare this command for the next Execution.
        ResetResult();

		if (player.IsLevelLocked(levelNumber))
		{
			SetResult(LevelMapCommandAbstract.Result.FAILED);
		}
		else
		{
            // Tapping level 2 is logged as a conversion.
            if(levelNumber == LevelNumber.Level2)
            {
                statsManager.logConversion(StatsManager.StatsConversions.TAP_LEVEL_2);
            }

            // SUCCEED is announced before LevelNumber changes and the popup opens, so observers
            // still see the previous level number.
            SetResult(LevelMapCommandAbstract.Result.SUCCEED);
            
            player.LevelNumber = levelNumber;
            popupCommand.Execute(PopupType.LEVEL_DETAIL);
		}
	}
}
