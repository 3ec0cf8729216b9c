/*
 * A pirate objective that sums all goal amounts into one plan and counts facts across every goal.
 * Each update invalidates the goal token, resets the pirate mechanic, and reports the remaining
 * percentage in fact, with plan set to zero.
 */
using UnityEngine;

public class LevelObjectivePirate : LevelObjectiveAbstract {
	[Inject]
	public MechanicPirate mechanicPirate { get; set; }

	private int plan;
	private int fact;

	public LevelObjectivePirate() : base (global::ObjectiveType.PIRATE) {
	}

	public override void setGoal(ElementDescriptor elementDescriptor, int amount = 0) {
		base.setGoal (elementDescriptor, amount);

		this.plan += amount;
	}

	protected override GoalData UpdateGoal(LevelGoal goal) {
		GoalData goalResult = base.UpdateGoal (goal);

        fact += goalResult.delta;
		goalResult.token.invalidate ();
		goalResult.plan = 0;
		// For example, plan 8 with fact 2 gives 6*100/8 = 75, and fact 8 or more gives 0. A zero
		// plan takes the first branch, so no division happens.
		goalResult.fact = fact >= plan ? 0 : (plan - fact) * 100 / plan;

		mechanicPirate.reset ();

		return goalResult;
	}

	public override void clear() {
		base.clear ();
		plan = fact = 0;
	}

	override public bool checkOnCleared() {
		return fact >= plan;
	}

	public void configeTurn(int frequency, int cagesMax) {
		this.mechanicPirate.TurnFrequency = frequency;
		this.mechanicPirate.TurnCagesMax = cagesMax;
	}
}
