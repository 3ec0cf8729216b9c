/*
 * Starts a level by requesting its configuration; when that request reports completion, it
 * unregisters the callback and runs the level setup command. Execute registers the callback before
 * issuing the request, so even a completion that arrives immediately is caught.
 */
using UnityEngine;
using strange.extensions.command.impl;

public sealed class LevelStartCommand : MatchGameCommand
{
    [Inject]
    public ILevelConfigService levelConfigService { get; set; }
    [Inject]
    public LevelLogService levelLogService { get; set; }
    [Inject]
    public LevelSetupCommand levelSetupCommand { get; set; }

    public LevelStartCommand() {}

    public override void Execute()
    {
        levelConfigService.onComplete(onLevelConfigComplete);
        levelConfigService.request();
    }

    private void onLevelConfigComplete()
    {
        // Clearing the callback stops a later config completion from running setup a second time.
        levelConfigService.onComplete(null);

        levelSetupCommand.Execute ();
    }
}
