/*
 * A basket objective that is complete once no goal has any rest left. It reports the rest of a
 * matching goal, or -1 when no goal matches.
 */
using UnityEngine;

public class LevelObjectiveBasket : LevelObjectiveAbstract {

	public LevelObjectiveBasket() : base (global::ObjectiveType.BASKET) {
	}

	public override int getGoalRest(ElementDescriptor elementDescriptor) {
		int rest = base.getGoalRest (elementDescriptor);

		var goal = this.assertGoal (elementDescriptor);
		if (goal != null) {
			rest = goal.GetRest ();
		}

		return rest;
	}

	public override bool checkOnCleared() {
		bool completed = true;
		foreach (var goal in this.Goals) {
			if (goal.GetRest () > 0) {
				completed = false;
				break;
			}
		}
		return completed;
	}
}
