/*
 * A pooled resistible stone head with a maximum charge of zero, whose clear refuses every request
 * and returns false.
 */
using strange.extensions.pool.api;

using UnityEngine;

public sealed class ElementBlockerStoneHead : ElementResistibleAbstract {

	[Inject(ElementType.BLOCKER_STONE_HEAD)]
	public override IPool elementPool { get; set; }

	public ElementBlockerStoneHead() : base(ElementType.BLOCKER_STONE_HEAD, 0) {
	}

	public override bool clear (bool visible = true) {
		return false; // stone head can't be cleared
	}
}
