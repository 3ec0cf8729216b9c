/*
 * Base view for a level goal. It keeps the objective view it reports to and forwards goal result
 * changes to it when one is set. A collected element calls AnimateTaking on arrival at the goal;
 * here that only forwards the result, and only when goal data was passed.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

public abstract class GoalAbstractView : View
{
    protected ObjectiveAbstractView objectiveView;

    public void SetObjective(ObjectiveAbstractView objectiveView)
    {
        this.objectiveView = objectiveView;
    }

    #region Model notify changed
    public virtual void init(GoalData goal, ObjectiveAbstractView objectiveView, MapNumber mapNumber)
    {
        SetObjective(objectiveView);
    }

    public virtual void OnGoalResultChanged(GoalData goalData)
    {
        if (objectiveView != null)
            objectiveView.OnGoalResultChanged(goalData);
    }
    #endregion

    public virtual void AnimateTaking(GoalData? goalData = null)
    {
        if (goalData.HasValue)
            OnGoalResultChanged(goalData.Value);
    }
}
