/*
 * A pooled stone blocker built on the resistible base with a maximum charge of three.
 */
using UnityEngine;
using strange.extensions.pool.api;

public class ElementBlockerStone : ElementResistibleAbstract {
    private const byte MAX_CHARGE = 3;
	
	[Inject(ElementType.BLOCKER_STONE)]
	public override IPool elementPool { get; set; }

	public ElementBlockerStone() : base(ElementType.BLOCKER_STONE, MAX_CHARGE) {
	}
}
