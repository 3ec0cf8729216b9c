/*
 * A matchable, movable bee element whose clearing is allowed only when the injected honey
 * mechanic's canClear agrees. It places a honey substate at its last cell when it is cleared and
 * when a hit on it completes. On clear-out it first passes itself to the mechanic's clear, then
 * runs the base teardown.
 */
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using UnityEngine;

public sealed class ElementBee : ElementMatchableAbstract, IElementMovable {
	
	[Inject(ElementType.BEE)]
	public override IPool elementPool { get; set; }
	[Inject]
	public MechanicBeeHoney mechanic { get; set; }

	public ElementBee() : base(ElementType.BEE) {
	}

	public override bool IsShuffling {
		get {
			return false;
		}
	}

	protected override bool isMatched(IElement pattern) {
		return pattern is ElementBee && base.isMatched(pattern);
	}

	override public bool clear(bool visible = true) {
		bool result = false;
		if (this.mechanic.canClear(this)) {
			result = base.clear (visible);
		}
		return result;
	}

	override public void onCleared() {
		base.onCleared ();
		this.spawnHoney ();
	}

	override public void clearOut() {
		this.mechanic.clear (this);
		base.clearOut ();
	}

	protected override void onHitComplete(IElement receiver) {
		this.spawnHoney ();
	}

	private void spawnHoney() {
        var location = new CellHolder(this.LastHolder.rc, ElementLayer.SUBSTATE);
        IElement element = this.grid.getElement(location);
        // Honey is placed only when that cell's substate layer is empty, so a second clear or hit
        // does not add more honey.
        if (element == null) {
			element = mechanic.spawnBeeHoney ();
			this.grid.setElement (element, location);
			this.viewInterface.onElementCreatingStart(element.toElementData());
		}
	}
}
