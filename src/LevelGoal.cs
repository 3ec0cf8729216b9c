/*
 * One level goal: a target element descriptor, a planned amount and an accumulated fact count,
 * plus a token created for each goal. Matching compares type only, and also compares color for
 * SIMPLE types.
 */
using UnityEngine;

public sealed class LevelGoal {
	private Token token;
	private int plan;
	private int fact;

	public Token Token { get {
			return token;
		}}

	public ElementDescriptor ElementDescriptor { get; private set; }

	public LevelGoal(ElementDescriptor elementDescriptor, int amount = 0) {
		this.token = Token.create();
		this.ElementDescriptor = elementDescriptor;
		this.plan = amount;
		this.fact = 0;
	}

	public bool assert(IElement element) {
		bool assertion = false;
		if (element != null) {
			assertion = this.assert (element.Descriptor);
		}
		return assertion;
	}

	public bool assert(ElementDescriptor element) {
		return this.ElementDescriptor.type == element.type &&
			(this.ElementDescriptor.type != ElementType.SIMPLE ||
			 this.ElementDescriptor.color == element.color);
	}

	public GoalData ToGoalData() {
		return new GoalData {
				token = this.Token,
				elementDescriptor = this.ElementDescriptor,
				plan = this.plan,
				fact = this.fact
		};
	}

	public int GetRest() {
		// A plan of 0 leaves no rest. For example, plan 5 with fact 3 gives 2, and plan 5 with
		// fact 7 gives 0.
		return this.plan > 0 && this.fact < this.plan? this.plan - this.fact: 0;
	}

	public void AddFact(int value) {
		this.fact += value;
	}
}
