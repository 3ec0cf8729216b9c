/*
 * A facade through which views report back to the model. It forwards the end of element animations
 * to the replace command and the active element list, and runs the level commands for replay,
 * rollback, extra moves and completion. It also answers goal queries from the level objective. All
 * of its collaborators are injected, and it holds no other state.
 */
using System.Collections.Generic;

public sealed class ModelInterface
{
    [Inject]
    public LevelReplayRequestCommand levelReplayRequestCommand { get; set; }

    [Inject]
    public LevelRollbackCommand levelRollbackCommand { get; set; }

    [Inject]
    public LevelReplayCommand levelReplayCommand { get; set; }

    [Inject]
    public ActiveElementList activeElementList { get; set; }

    [Inject]
    public ElementReplaceCommand elementReplaceCommand { get; set; }

    [Inject]
    public AddMovesCommand addMovesCommand { get; set; }

    [Inject]
    public LevelObjectiveInterface levelObjective { get; set; }

    [Inject]
    public LevelCompleteCommand levelCompleteCommand { get; set; }

    public void elementReplacingFinish(ElementReplaceData elementReplaceData)
    {
        elementReplaceCommand.onReplacingFinish(elementReplaceData);
    }

    public void elementActionFinish(IEnumerable<Token> elementTokenGroup = null)
    {
        // The token group defaults to null and is handed to Release unchanged.
        activeElementList.Release(elementTokenGroup);
    }

    public void elementActionFinish(Token elementToken)
    {
        activeElementList.Release(elementToken);
    }

    public void addMoves()
    {
        addMovesCommand.Execute();
    }

    public void replayLevel()
    {
        levelReplayCommand.Execute();
    }

    public void requestLevelReplay()
    {
        levelReplayRequestCommand.Execute();
    }

    public void rollbackLevel()
    {
        levelRollbackCommand.Execute();
    }

    public LevelGoal getLevelGoal(ElementDescriptor elementDescriptor)
    {
        // Delegates to the objective's assertGoal and returns its result as is.
        return levelObjective.assertGoal(elementDescriptor);
    }

    public bool elementNeedsToFlyToGoal(ElementDescriptor elementDescriptor)
    {
        // True only while getGoalRest is above 0; a result of 0 or below means the element does
        // not fly to the goal.
        return levelObjective.getGoalRest(elementDescriptor) > 0;
    }

    public void ReleaseLevelComplete()
    {
        levelCompleteCommand.Release();
    }
}
