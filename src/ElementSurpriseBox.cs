/*
 * A surprise box that, when its mechanic allows clearing, swaps itself for a randomly chosen
 * booster or special element. clear rolls a random value against the mechanic's booster
 * probability. It builds the replacement through the element creator or through the sinker and
 * color-changing mechanics. It then clears itself without visuals, puts the new element into the
 * box's own holder and asks the view to play the transformation. The two type lists filled in the
 * constructor are the pools the random picks draw from.
 */
using strange.extensions.pool.api;
using UnityEngine;
using System.Collections.Generic;


public sealed class ElementSurpriseBox : ElementResistibleAbstract, IElementMovable
{
	#region Constructor
	public ElementSurpriseBox() : base (ElementType.SURPRISE_BOX)
	{
		// Each booster type here is equally likely once a booster is chosen, because createBooster
		// picks a uniform index into this list; the same holds for the special list below.
		boosterTypeList = new List<BoosterType> () {
			BoosterType.STRIPE_VERTICAL,
			BoosterType.STRIPE_HORIZONTAL,
			BoosterType.SQUARE,
			BoosterType.DIAGONALS
		};
		specialTypeList = new List<ElementType> () {
			ElementType.BLOCKER_BUSH,
			ElementType.BLOCKER_STONE,
			ElementType.BLOCKER_COCOS,
			ElementType.SINKER_TURTLE,
			ElementType.COLOR_CHANGING
		};
	}
	#endregion


	#region Injectables
	[Inject (ElementType.SURPRISE_BOX)]
	public override IPool elementPool { get; set; }


	[Inject]
	public MechanicSurpriseBox mechanic { get; set; }


	[Inject]
	public ElementCreator elementCreator { get; set; }


	[Inject (ElementType.SINKER_TURTLE)]
	public MechanicSinker mechanicSinkerTurtle { get; set; }


	[Inject]
	public MechanicColorChanging mechanicColorChanging { get; set; }
	#endregion


	#region IElement implementation
	public override bool clear (bool visible = true)
	{
		bool cleared = false;

		// If the mechanic refuses, or no replacement comes back, the box stays in place and clear
		// returns false.
		if (mechanic.canClear (this)) {
			IElement createdElement = createSurprise ();
			if (createdElement != null) {
				base.clear (false);
				// The holder is saved before clearOut so the replacement can be placed into the
				// cell the box occupied.
				CellHolder holder = Holder;
				clearOut ();
				grid.setElement (createdElement, holder);
				// The new element is marked CREATING and retained in the active list while the
				// view plays the transformation from the box's token to the new element's data.
				createdElement.Status = ElementStatus.CREATING;
				activeElementList.Retain (createdElement);
				viewInterface.elementTransformingStart (new Token[]{ Token }, createdElement.toElementData ());
				scoreMeter.score (this, true);
				cleared = true;
			}
		}
		
		return cleared;
	}


	public override void clearOut ()
	{
		mechanic.clear (this);
		base.clearOut ();
	}
	#endregion


	#region Create Elements
	private IElement createSurprise ()
	{
		float rnd = Random.Range (0f, 1f);
		// Example: with BoosterProbability 0.3, a roll of 0.25 yields a booster and a roll of 0.7
		// yields a special element.
		IElement element = rnd < mechanic.BoosterProbability ? createBooster () : createSpecialElement ();
		return element;
	}


	private IElement createBooster ()
	{
		int index = Random.Range (0, boosterTypeList.Count);
		BoosterType type = boosterTypeList[index];
		return elementCreator.createBooster (type);
	}


	private IElement createSpecialElement ()
	{
		IElement element = null;
		int index = Random.Range (0, specialTypeList.Count);
		// All five types in specialTypeList have a case, so null comes back only if a creator or
		// spawn call itself returns null.
		switch (specialTypeList[index]) {
			case ElementType.BLOCKER_BUSH:
				element = elementCreator.createBush ();
			break;

			case ElementType.BLOCKER_STONE:
				element = elementCreator.createStone ();
			break;

			case ElementType.BLOCKER_COCOS:
				element = elementCreator.createCocos ();
			break;

			case ElementType.SINKER_TURTLE:
				element = mechanicSinkerTurtle.Spawn ();
			break;

			case ElementType.COLOR_CHANGING:
				element = mechanicColorChanging.Spawn ();
			break;
		}
		return element;
	}
	#endregion


	#region Fields
	private List<BoosterType> boosterTypeList;
	private List<ElementType> specialTypeList;
	#endregion
}
