/*
 * Base for booster animation views that observe the shared HandBoosterSubject. Each view hides its
 * visuals shortly after it starts. When the subject is set to ENTER for this view's booster type,
 * it starts the subclass animation and, in parallel, a subclass-timed wait that ends by setting
 * the subject to EXIT. Subclasses supply Animate, WaitForExit and the MoveIn/MoveOut visibility
 * hooks.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

public abstract class BoosterAnimationViewAbstract : View, ObserverInterface
{
    protected BoosterType boosterType;
    private GridView gridView;

    protected abstract IEnumerator Animate(Vector3 localPosition);
    protected abstract YieldInstruction WaitForExit(Vector3 localPosition);

    public BoosterAnimationViewAbstract(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

    [Inject]
    public HandBoosterSubject handBoosterSubject { get; set; }

    protected override void Start()
    {
        base.Start();
        gridView = FindObjectOfType<GridView>();
        handBoosterSubject.Attach(this);
        // MoveOut is invoked after 0.1 s rather than called directly, so it runs after a subclass
        // Start has finished setting up its skeletons.
        Invoke("MoveOut", 0.1f);
    }

    protected override void OnDestroy()
    {
        // Detaching keeps the subject from notifying a destroyed view.
        handBoosterSubject.Detach(this);
        base.OnDestroy();
    }

    protected virtual void MoveOut()
    {
    }

    protected virtual void MoveIn()
    {
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == handBoosterSubject
            && handBoosterSubject.GetState() == HandBoosterSubject.State.ENTER
            && handBoosterSubject.GetBoosterType() == boosterType)
        {
            Vector3 localPosition = gridView.convertToLocalPosition(handBoosterSubject.GetTargetCell());
            // Scales the grid-local position by the grid's x scale divided by 1.05. A grid scale
            // of 1.05 leaves it unchanged, and a scale of 0.84 multiplies it by 0.8.
            localPosition *= gridView.transform.localScale.x / 1.05f;
            // Both coroutines start together, so the EXIT delay counts from the start of the
            // animation, not from its end.
            StartCoroutine(RoutineExit(localPosition));
            StartCoroutine(Animate(localPosition));
        }
    }

    private IEnumerator RoutineExit(Vector3 localPosition)
    {
        yield return WaitForExit(localPosition);
        // Setting EXIT notifies every observer again, and this view ignores it because the state
        // is no longer ENTER.
        handBoosterSubject.SetState(HandBoosterSubject.State.EXIT);
    }
}
