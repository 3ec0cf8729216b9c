/*
 * Base mechanic that registers itself with the grid after injection and keeps a retain flag.
 * retain sets the flag to onRetain's result, and only when the mechanic is not already retained.
 * release clears the flag and calls onRelease, and only when the mechanic is retained.
 */
using UnityEngine;
using strange.extensions.pool.api;
using System.Linq;

public abstract class MechanicAbstract : MechanicInterface {
	public bool Retain { get; private set; }

    [Inject]
	public Grid grid { get; set; }
	[Inject]
	public ViewInterface viewInterface { get; set; }

	public MechanicAbstract() {
		this.Retain = false;
	}

	[PostConstruct]
	public virtual void init() {
		this.grid.AddMechanic (this);
	}

	// Behaviour block

	public void retain() {
		if (!this.Retain) {
			this.Retain = this.onRetain ();
		}
	}

	protected virtual bool onRetain() {
		return true;
	}

	public void release() {
		if (this.Retain) {
			this.Retain = false;
			this.onRelease ();
		}
	}

	protected virtual void onRelease() {
	}

	public abstract void reset ();

	protected IElement findReplaceElement() {
		var elements = this.grid.findReplaceableElements (1);
		return elements.Count > 0 ? elements.ElementAt (0) : null;
	}
}
