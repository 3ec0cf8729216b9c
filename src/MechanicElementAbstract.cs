using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.pool.api;

/// <summary>
/// Base mechanic that creates pooled elements of one type and tracks each one it creates in a list.
/// The pool is fetched from the element creator in init, after grid registration. canClear and
/// clear accept only tracked elements, and reset forgets them all.
/// </summary>
public abstract class MechanicElementAbstract : MechanicAbstract {
    protected readonly ElementType elementType;
	private IPool elementPool;
	protected ElementList Elements = new ElementList (10);

	public MechanicElementAbstract(ElementType elementType) {
        this.elementType = elementType;
	}

	[Inject]
	public ElementCreator elementCreator { get; set; }
	[Inject]
	public LevelObjectiveInterface levelObjective { get; set; }

	public override void init() {
		base.init();
		this.elementPool = this.elementCreator.getElementPool (this.elementType);
	}

	virtual public IElement createElement() {
		IElement element = null;
		// Before init the pool is null, and creation returns null rather than failing.
		if (this.elementPool != null) {
			element = this.elementPool.GetInstance() as IElement;
            if (element != null) {
				this.Elements.Add (element);
            }
		}
		return element;
	}

    virtual public IElement createElement(int charge) {
        IElement element = this.createElement();
        // The charge is applied only to resistible elements; other elements are returned
        // unchanged.
        if (element as IElementResistible != null) {
            (element as IElementResistible).initCharge(charge);
        }
        return element;
    }

	virtual public bool canClear(IElement element) {
		return this.Contains (element);
	}

	public bool Contains(IElement element) {
		return element != null && this.Elements.Contains (element);
	}

	public virtual bool clear(IElement element) {
		bool result = false;
		if (this.canClear(element)) {
			// Returns false for a null or untracked element.
			result = this.Elements.Remove (element);
		}
		return result;
	}

	override public void reset() {
		this.Elements.Clear ();
	}
}
