/*
 * A pooled bush blocker that resists hits through the resistible base, with a maximum charge of
 * two.
 */
using UnityEngine;
using strange.extensions.pool.api;

public sealed class ElementBlockerBush : ElementResistibleAbstract {
    private const byte MAX_CHARGE = 2;

    [Inject(ElementType.BLOCKER_BUSH)]
	public override IPool elementPool { get; set; }

	public ElementBlockerBush() : base(ElementType.BLOCKER_BUSH, MAX_CHARGE) {
	}
}
