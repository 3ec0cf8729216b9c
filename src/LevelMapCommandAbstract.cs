/*
 * Gives level-map commands a result that observers can watch. Commands call ResetResult at the
 * start of each Execute, which sets NONE without notifying, and then SetResult, which notifies
 * every attached observer only when the value changes.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using UnityEngine;


public abstract class LevelMapCommandAbstract : LevelMapCoroutineAbstract, ObservationSubjectInterface
{
    public enum Result
    {
        NONE,
        FAILED,
        SUCCEED
    };

    protected Result result;
    private IList<ObserverInterface> observerList;

    public LevelMapCommandAbstract()
    {
        observerList = new List<ObserverInterface>();

        ResetResult();
    }

    /// <summary>
    /// Null and already attached observers are ignored, so each one is notified at most once per
    /// change.
    /// </summary>
    public void Attach(ObserverInterface observer)
    {
        if (observer != null && !observerList.Contains(observer))
        {
            observerList.Add(observer);
        }
    }

    public void Detach(ObserverInterface observer)
    {
        if (observer != null && observerList.Contains(observer))
        {
            observerList.Remove(observer);
        }
    }

    protected void Notify()
    {
        // Walks a copy of the list, so an observer that detaches during its update shifts nothing.
        List<ObserverInterface> snapshot = new List<ObserverInterface>(observerList);
        for (int i = 0, count = snapshot.Count(); i < count; i++)
        {
            ObserverInterface observer = snapshot.ElementAt(i);
            if (observer != null)
            {
                observer.Update(this);
            }
        }
    }

    public Result GetResult()
    {
        return result;
    }

    protected void SetResult(Result newResult)
    {
        // Because of this check, two SUCCEED results in a row would be silent the second time; the
        // preceding ResetResult to NONE is what makes each run notify.
        if (result != newResult)
        {
            result = newResult;
            Notify();
        }
    }

    protected void ResetResult()
    {
        result = Result.NONE;
    }
}
