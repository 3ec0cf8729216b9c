/*
 * Single-charge chain cage that can take part in matches through the element it protects.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementJellyChain : ElementCageAbstract, IElementMatchable
{
	private const byte MAX_CHARGE = 1;

	public ElementJellyChain()
		: base(ElementType.JELLY_CHAIN, MAX_CHARGE)
	{
	}

	[Inject(ElementType.JELLY_CHAIN)]
	public override IPool elementPool { get; set; }

	public override bool clear(bool visible = true)
	{
		var clear = false;
		// Clears only once the charge is used up, and always passes visible as true whatever the
		// argument.
		if (GetCharge() == 0)
		{
			clear = base.clear(visible: true);
		}
		return clear;
	}

	public override bool onHit(object sender)
	{
		var ret = false;
		// Boosters always reach the base hit; a match counts only if it succeeded and includes
		// this chain.
		if (sender is IBoostable)
		{
			ret = base.onHit(sender);
		}
		else
		{
			var matches = sender as ElementMatches;
			if(matches != null
				&& matches.Success
				&& matches.Contains(this))
			{
				ret = base.onHit(sender);
			}
		}
		return ret;
	}

	public bool Matches(IElement pattern, ElementMatches elementMatches)
	{
		// The protegee is tested with a null list, so only the chain itself is added to
		// elementMatches.
		var element = getProtegee() as IElementMatchable;
		var matched = element != null && element.Matches(pattern, null);
		if (elementMatches != null && matched)
		{
			elementMatches.Add(this);
		}
		return matched;
	}
}
