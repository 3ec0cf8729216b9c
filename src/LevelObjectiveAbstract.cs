/*
 * Base for a level objective. It holds goals in insertion order, matches a descriptor to the first
 * goal that accepts it, and counts one toward that goal per measurement. MeasureGoal finds the
 * goal, lets UpdateGoal add the fact and build goal data carrying the delta, and by default pushes
 * that data to the view. Subclasses decide completion and may override the rest count, which is -1
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class LevelObjectiveAbstract : LevelObjectiveInterface {
	const int DELTA_RESULT = 1;

	private readonly ObjectiveType objectiveType;
	private List<LevelGoal> goalsList;

	[Inject]
	public ViewInterface viewInterface { get; set; }
	public ObjectiveType ObjectiveType { get { return this.objectiveType; } }
	public IEnumerable<LevelGoal> Goals { get { return this.goalsList; } }

	public abstract bool checkOnCleared ();

	public LevelObjectiveAbstract(ObjectiveType objectiveType) {
		this.objectiveType = objectiveType;
		this.goalsList = new List<LevelGoal> (4);
	}

	public virtual void setGoal(ElementDescriptor elementDescriptor, int amount = 0) {
		LevelGoal goal = new LevelGoal (elementDescriptor, amount);
		this.goalsList.Add (goal);
	}

	public LevelGoal assertGoal(ElementDescriptor elementDescriptor) {
		LevelGoal selected = null;
		foreach (var goal in this.goalsList) {
			// The first matching goal wins, so a later goal with an equal descriptor never
			// receives facts.
			if (goal.assert (elementDescriptor)) {
				selected = goal;
				break;
			}
		}
		return selected;
	}

    protected virtual GoalData UpdateGoal(LevelGoal goal) {
		int resultDelta = DELTA_RESULT;
		goal.AddFact (resultDelta);

		var goalData = goal.ToGoalData ();
		goalData.delta = resultDelta;
		return goalData;
	}

	public GoalData? MeasureGoal(ElementDescriptor elementDescriptor, bool invalidate = true) {
		GoalData? goalResult = null;

		var goal = this.assertGoal (elementDescriptor);
		if (goal != null) {
			goalResult = this.UpdateGoal (goal);

			// With false the fact still counts and the same data is returned, but the view is not
			// notified.
			if (invalidate) {
				this.viewInterface.OnGoalResultChanged (goalResult.Value);
			}
		}
		return goalResult;
	}

	public LevelObjectiveData ToLevelObjectiveData() {
		return new LevelObjectiveData () {
				objectiveType = this.objectiveType,
				goals = this.getLevelGoalDataList().ToArray ()
		};
	}

	private List<GoalData> getLevelGoalDataList() {
		List<GoalData> list = new List<GoalData> ();
		foreach (var goal in this.goalsList) {
			list.Add (goal.ToGoalData ());
		}
		return list;
	}

	public virtual void clear() {
		this.goalsList.Clear ();
	}

	public virtual int getGoalRest(ElementDescriptor elementDescriptor) {
		return -1;
	}
}
