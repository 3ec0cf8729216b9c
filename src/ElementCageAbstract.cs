/*
 * Cage element that holds a protegee, set through setProtegee. While the cage has charge, resist
 * defers to the resistible base. Once the charge is zero, the cage clears itself without a visible
 * clear, removes itself, puts the protegee into its cell in MOVING status, removes the cage from
 * the view and scores it. toElementData nests the protegee's data as its child.
 */
using System;

public abstract class ElementCageAbstract : ElementResistibleAbstract, IElementCageable
{
	private IElement protegee;

	public ElementCageAbstract(ElementType elementType, int maxCharge = 0) : base(elementType, maxCharge)
	{
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		protegee = null;
	}

	public IElement getProtegee()
	{
		return protegee;
	}

	public void setProtegee(IElement protegee)
	{
		this.protegee = protegee;
	}

	protected override bool resist(IElement activator = null)
	{
		bool done = true;

		if (GetCharge() > 0)
		{
			done = base.resist(activator);
		}
		else
		{
			// visible is false, so clear skips the view and score updates; the cage is scored at
			// the end of this branch instead.
			clear(false);
			// The cage's cell is saved here, and the protegee is placed into that same cell once
			// the cage has been removed.
			CellHolder lastHolder = Holder;
			clearOut();

			// Relies on a protegee having been set; it moves in as MOVING and is retained as
			// active.
			grid.setElement(protegee, lastHolder);
			protegee.Status = ElementStatus.MOVING;
			activeElementList.Retain(protegee);

			viewInterface.DeleteCage(Token);
			scoreMeter.score(this, true);
			// false tells the caller that the cage no longer resists.
			done = false;
		}
		return done;
	}

	public override ElementData toElementData()
	{
		ElementData data = base.toElementData();

        if (protegee != null)
            data.child = protegee.toElementData();

		return data;
	}

    public static bool PredicateElement(IElement element)
    {
        bool done = false;

        // Only elements at NONE qualify. A spider plank qualifies only when ContainsSpider(null)
        // is false; any other element qualifies unless its type is one of those listed.
        if (element != null && element.Status == ElementStatus.NONE)
        {
            if (element is ElementSpiderPlank )
            {
                done = !(element as ElementSpiderPlank ).ContainsSpider(null);
            }
            else
            {
                done = (element.Type != ElementType.CAGE
                   && element.Type != ElementType.STEELCAGE
                   && element.Type != ElementType.ICE
                   && element.Type != ElementType.ICE_GENERATOR
                   && element.Type != ElementType.EGG_NEST
                   && element.Type != ElementType.EGG_NEST
                   && element.Type != ElementType.GEYSER
                   );
            }
        }

        return done;
    }

}
