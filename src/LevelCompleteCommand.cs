/*
 * Runs the end-of-level bonus sequence in two steps: Execute marks the command as retained and
 * tells the view the level is complete, and a later Release starts the bonus routine. The routine
 * turns leftover moves into random stripe boosters one at a time, each one spending a move. It
 * then queues every idle boostable element on the top layer for activation and finally reports the
 * level as completed to the game-over command. The retain flag makes repeated Execute or Release
 * calls do nothing until the other one has run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public sealed class LevelCompleteCommand : MatchGameCommand
{
    private bool retain;

    #region Dependencies
    [Inject] public GameOverCommand gameOverCommand { get; set; }
    [Inject] public ElementCreator elementCreator { get; set; }
    [Inject] public BoosterActivateQueue boosterActivateQueue { get; set; }
    [Inject] public ElementReplaceCommand elementReplaceCommand { get; set; }
    #endregion

    public override void Execute()
    {
        Retain();
    }

    public void Retain()
    {
        if(retain == false)
        {
            retain = true;

            viewInterface.NotifyPlayerOnLevelComplete();
        }
    }

    public void Release()
    {
        if(retain == true)
        {
            // Copied before the routine starts, because each booster replacement decrements Moves.
            player.RemainderMoves = player.Moves;

            StartCoroutine(routine());

            retain = false;
        }
    }

    private IEnumerator routine()
    {
        if (player.Moves > 0)
        {
            var elementGroup = grid.findReplaceableElements((int)player.Moves);
            var elementCount = elementGroup.Count;

            if (elementCount > 0)
            {
                // Spreads the replacements so the total time grows with the square root of the
                // count; for 9 elements each gap is 0.3 s, about 2.7 s in all.
                float interval = 0.9f / Mathf.Sqrt(elementCount);

                for (int index = 0; index < elementCount; index++)
                {
                    var element = elementGroup.ElementAt(index);

                    if (element != null)
                    {
                        var booster = elementCreator.createRandomStripeBooster();

                        if (booster != null)
                        {
                            StartCoroutine(coroutineElementReplacing(element, booster));

                            yield return new WaitForSeconds(interval);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.5f);
        }

        grid.forEachTop((e) =>
        {
            if(e is IBoostable && e.Status == ElementStatus.IDLE)
            {                
                if(e is IBoostable) (e as IBoostable).FromBonusMode = true;

                boosterActivateQueue.Push(e as IBoostable);
            }
        });

        if (boosterActivateQueue.Count() > 0)
        {
            boosterActivateQueue.Execute(false);

            yield return new WaitForSeconds(0.7f);
        }

        gameOverCommand.Execute(GameResult.LEVEL_COMPLETED);
    }

    private IEnumerator coroutineElementReplacing(IElement source, IElement replacement)
    {
        viewInterface.onStarFlyingStarted(source.RC);

        viewInterface.onPlayerMovesChanged(--player.Moves);

        yield return new WaitForSeconds(0.4f);

        // The shared replace command gets its source, replacement and completion callback before
        // Execute, so the view receives the new element data once the replacement finishes.
        elementReplaceCommand.setReplacement(source, replacement, true);

        elementReplaceCommand.onComplete(() =>
        {
            viewInterface.onElementChanged(replacement.toElementData());
        });

        elementReplaceCommand.Execute();
    }
}
