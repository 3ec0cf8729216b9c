/*
 * Basket objective panel: it forwards goal result changes to the matching goal view and decides,
 * for each thrown element, whether it flies to its goal.
 */
using UnityEngine;

public class ObjectiveBasketView : ObjectiveAbstractView {
    public ObjectiveBasketView() : base(ObjectiveType.BASKET) {
	}

    public override void OnGoalResultChanged(GoalData goalData)
    {
        GoalAbstractView goalView = GetGoalView(goalData);
        if (goalView != null)
        {
            goalView.OnGoalResultChanged(goalData);
        }
    }

    /// <summary>
    /// Returns true only when the element was sent flying. For a GoalViewSign, only drum, cactus
    /// flower and fruit plate elements fly; any other element stays put and the sign plays its
    /// taking animation at once. For any other goal view the element always flies. A missing
    /// element or goal view gives false and plays nothing.
    /// </summary>
    public override bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData)
    {
        bool result = false;
        if (elementView != null)
        {
            GoalAbstractView goalView = GetGoalView(goalData);
            if (goalView != null)
            {
                if (goalView is GoalViewSign)
                {
                    if (elementView is ElementDrumView
                        || elementView is ElementCactusFlowerView
                        || elementView is ElementFruitPlateView)
                    {
                        elementView.startFlyingToGoal(goalView, goalData);
                        result = true;
                    }
                    else
                    {
                        goalView.AnimateTaking(goalData);
                    }
                }
                else
                {
                    elementView.startFlyingToGoal(goalView, goalData);
                    result = true;
                }
            }
        }
        return result;
    }
}
