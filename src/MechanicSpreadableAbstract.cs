/*
 * Mechanic for spreadable elements that also draws spread elements of a second type from a second
 * pool fetched in init. SpreadFrom picks replaceable grid elements and queues each replacement on
 * the injected replace command. It then passes the replaced tokens and the new elements' data to
 * the view, with the command's Execute as the callback. Releasing the mechanic releases each
 * tracked spreadable element.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.pool.api;

public abstract class MechanicSpreadableAbstract : MechanicElementAbstract {
	private readonly ElementType spreadType;
	private IPool spreadPool;

	protected List<Token> replaceElements;
	protected List<ElementData> spreadElements;

    public MechanicSpreadableAbstract(ElementType elementType, ElementType spreadType)
        : base(elementType) {
		this.spreadType = spreadType;

		this.replaceElements = new List<Token>();
        this.spreadElements = new List<ElementData>();
    }

	[Inject]
	public ElementReplaceCommand elementReplaceCommand { get; set; }

	public override void init() {
		base.init();
		this.spreadPool = this.elementCreator.getElementPool (this.spreadType);
	}

	virtual public IElement CreateSpread(ElementSpreadableAbstract originElement = null) {
		return this.spreadPool.GetInstance () as IElement;
	}

	protected override void onRelease() {
		foreach (IElement element in this.Elements) {
			ElementSpreadableAbstract spreadableElement = element as ElementSpreadableAbstract;
			if (spreadableElement != null) {
				spreadableElement.release ();
			}
		}
	}

	public void SpreadFrom(ElementSpreadableAbstract originElement) {
        if (originElement != null) {
            ElementList spreadTargets = this.grid.findReplaceableElements(originElement.GetSpreadQuantity());

            // The lists are reused across calls and cleared first, so the view receives only this
            // spread's entries.
            this.replaceElements.Clear();
            this.spreadElements.Clear();

            spreadTargets.ForEach((element) => {
				IElement spreadElement = this.CreateSpread(originElement);
                // A null spread is skipped for both lists, so the tokens and the data stay the
                // same length and index-aligned.
                if (spreadElement != null) {
                    this.elementReplaceCommand.setReplacement(element, spreadElement, true);
                    this.replaceElements.Add(element.Token);
                    this.spreadElements.Add(spreadElement.toElementData());
                }
            });

            spreadTargets.Clear();
            this.viewInterface.SpreadElements(originElement.Token, this.spreadElements, this.replaceElements, this.elementReplaceCommand.Execute);
        }
	}
}
