/*
 * A movable pooled cocos blocker built on the resistible base with a maximum charge of zero.
 */
using strange.extensions.pool.api;

public class ElementBlockerCocos : ElementResistibleAbstract, IElementMovable {
	
	[Inject(ElementType.BLOCKER_COCOS)]
	public override IPool elementPool { get; set; }

	public ElementBlockerCocos() : base(ElementType.BLOCKER_COCOS, 0) {
	}
}
