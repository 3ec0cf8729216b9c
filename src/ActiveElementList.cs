/*
 * Tracks elements that are still busy after a move, and once the last one is gone it finishes the
 * hand booster and runs the grid-complete command. Callers add elements with Retain and remove
 * them by token through the Release overloads. Each token removal waits one frame in a coroutine,
 * drops the first matching entry and resets its status to NONE. It then calls the no-argument
 * Release, which fires the completion only when the list is empty.
 */
using end.utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed class ActiveElementList : MatchGameCoroutineAbstract
{
    [Inject]
    public GridCompleteCommand gridCompleteCommand { get; set; }
    [Inject]
    public HandBoosterClearCommand handBoosterClearCommand { get; set; }

    private ElementList elementList;

    public ActiveElementList()
    {
        elementList = new ElementList(256);
    }

    /// <summary>
    /// Null elements and elements whose status is NONE are ignored, so only elements in some active
    /// state are tracked.
    /// </summary>
    public void Retain(IElement element)
    {
        if (element != null && element.Status != ElementStatus.NONE)
        {
            elementList.Add(element);
        }
    }

    /// <summary>
    /// Returns true and triggers completion only when nothing is tracked; on a non-empty list it
    /// does nothing and returns false. Each call on an empty list fires the completion again.
    /// </summary>
    public bool Release()
    {
        var released = elementList.Count() == 0;
        if (released)
        {
            handBoosterClearCommand.onFinish();
            gridCompleteCommand.Execute();
        }

        return released;
    }

    public void Release(Token elementToken)
    {
        StartCoroutine(coroutineRelease(elementToken));
    }

    /// <summary>
    /// A null or empty collection goes straight to the completion check, so releasing nothing can
    /// still finish the turn.
    /// </summary>
    public void Release(IEnumerable<Token> collection)
    {
        if (collection != null && collection.Count() > 0)
        {
            foreach (var token in collection)
            {
                Release(token);
            }
        }
        else
        {
            Release();
        }
    }

    private IEnumerator coroutineRelease(Token elementToken)
    {
        // The search and removal run on the next frame, not at the moment Release is called.
        yield return null;

        var count = elementList.Count();
        // If the list is already empty when the coroutine resumes, nothing is removed and
        // completion is not checked from here.
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var element = elementList[i];
                if (element != null && element.Token == elementToken)
                {
                    if (element.Status != ElementStatus.NONE)
                    {
                        element.Status = ElementStatus.NONE;
                    }

                    elementList.RemoveAt(i);
                    // Only the first match is removed, so an element retained twice needs two
                    // releases.
                    break;
                }
            }

            Release();
        }
    }
}
