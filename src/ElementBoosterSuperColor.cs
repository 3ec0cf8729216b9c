/*
 * A colored, movable super-color booster that hands activation to the injected super-color booster
 * command. Activation requires Active and an activator that is either absent, another boostable,
 * or a colorable element that is not resistible. onHit activates with the sender as that
 * activator. On instantiation it becomes active again and has its color ensured by the element
 * creator, and both its descriptor and element data carry that color.
 */
using UnityEngine;
using strange.extensions.pool.api;

public class ElementBoosterSuperColor : ElementAbstract, IBoostable, IElementColorable, IElementMovable {

    [Inject(ElementType.BOOSTER_SUPER_COLOR)]
	public override IPool elementPool { get; set; }

	[Inject(global::BoosterType.SUPER_COLOR)]
	public BoosterCommand booster { get; set; }
	[Inject]
    public ElementCreator elementCreator { get; set; }

	public bool FromBonusMode { get; set; }
	public BoosterType BoosterType { get; protected set; }
	public bool Active { get; set; }
	public ElementColor Color { get; set; }
	public override ElementDescriptor Descriptor {
		get {
			return new ElementDescriptor(this.Type, (int)this.Color);
		}
	}

	public ElementBoosterSuperColor() : base(ElementType.BOOSTER_SUPER_COLOR)  {
		this.BoosterType = global::BoosterType.SUPER_COLOR;
	}

	override public void onInstantiated() {
		base.onInstantiated ();
        this.Active = true;
        elementCreator.EnsureElementColor(this, ElementColor.NONE);
    }

	/// override the base method to support super color properties 
	public override ElementData toElementData() {
		ElementData elementData = base.toElementData ();
		elementData.color = (int)this.Color;
		return elementData;
	}

	// IBoostable block

	public bool canActivate(object activator = null) {
		IBoostable boosterActivator = activator as IBoostable;
		return this.Active && (
			activator == null || // Activate command (without predecessor-activator element) started by player in user turn
			boosterActivator != null || // Activate command started from other booster element
			(boosterActivator == null &&
						activator is IElementColorable &&
						!(activator is IElementResistible))
		);
	}

	public bool activate(object activator = null, CellRC? rc = null) {
		bool activated = false;
		if (this.canActivate (activator)) {
			// The result is whatever the booster command reports; a rejected activator returns
			// false without calling the command.
			activated = this.booster.activate (this, activator as IElement);
		}
		return activated;
	}

	// IElement block

	override public bool onHit(object sender) {
		bool activated = false;
		// A null sender or the booster itself is ignored and yields false.
		if (sender != null && sender != this) {
			activated = this.activate (sender);
		}
		return activated;
	}
}
