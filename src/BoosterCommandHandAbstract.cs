/*
 * Base for boosters that place a hand on the board before acting. activate stores the booster,
 * activator and target cell, and if OnActivating accepts them, it reports the booster type and
 * cell to HandBoosterSubject. The command observes that subject, and when the subject reaches EXIT
 * with the same booster type, it runs the subclass's OnActivated coroutine. The stored fields link
 * the two steps, so a second activate before EXIT replaces them.
 */
using System.Collections;
using end.utils;
using strange.extensions.observer.impl;
using UnityEngine;

/// <summary>
/// Подключается для бустеров вешающих руку
/// </summary>
public abstract class BoosterCommandHandAbstract : BoosterCommand, ObserverInterface
{
    [Inject]
    public HandBoosterSubject handBoosterSubject { get; set; }

    protected IBoostable booster;
    protected IElement activator;
    protected CellRC activatorCell;

    public BoosterCommandHandAbstract()
    {
    }

    public override void OnPostConstruct()
    {
        base.OnPostConstruct();
        // Injected properties are set before OnPostConstruct runs, so this is the first point
        // where the subject can be attached.
        handBoosterSubject.Attach(this);
    }

    protected virtual CellRC TransformActivatorCell(CellRC? rc = null)
    {
        return activator != null ? activator.RC : CellRC.Undefined;
    }

    /// <summary>
    /// Запускает срабатывание бустера
    /// </summary>
    public override bool activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        this.booster = booster;
        this.activator = activator;
        activatorCell = TransformActivatorCell(rc);
        if (OnActivating())
        {
            handBoosterSubject.SetBoosterType(booster.BoosterType, activatorCell);
        }
        // Returns true even when OnActivating rejects; in that case the subject is not told, and
        // OnActivated does not run for this call.
        return true;
    }

    protected virtual bool OnActivating()
    {
        return activator != null;
    }

    /**
    * ovserver pattern
    * receive broadcasted notification
    */

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // The booster-type check keeps this command from reacting to another booster's hand exit.
        if (theChangedSubject == handBoosterSubject)
            if (handBoosterSubject.GetState() == HandBoosterSubject.State.EXIT)
                if (booster != null)
                    if (handBoosterSubject.GetBoosterType() == booster.BoosterType)
                    {
                        StartCoroutine(OnActivated());
                    }
    }

    protected abstract IEnumerator OnActivated();
}
