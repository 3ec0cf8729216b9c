/*
 * A colorable butterfly that never reports shuffling and clears only when its injected mechanic
 * allows it. On clear-out it passes itself to that mechanic before the base teardown runs.
 */
using strange.extensions.pool.api;

public sealed class ElementButterfly : ElementColorableAbstract {

	[Inject(ElementType.BUTTERFLY)]
	public override IPool elementPool { get; set; }
	[Inject]
	public MechanicButterfly mechanic { get; set; }

	public ElementButterfly() : base(ElementType.BUTTERFLY) {
	}

	public override bool IsShuffling {
		get {
			return false;
		}
	}
	
	override public bool clear(bool visible = true) {
		bool result = false;
		if (this.mechanic.canClear(this)) {
			result = base.clear (visible);
		}
		return result;
	}

	override public void clearOut() {
		this.mechanic.clear (this);
		base.clearOut ();
	}
}
