/// <summary>
/// onHit clears the element when the sender is a successful ElementMatches that contains it, and
/// otherwise falls back to the base hit rule. Matches tests a pattern with isMatched and, on
/// success, adds this element to the given match list.
/// </summary>
public abstract class ElementMatchableAbstract : ElementAbstract, IElementMatchable
{
	public ElementMatchableAbstract(ElementType type) : base(type)
	{
	}

	public override bool onHit(object sender)
	{
		bool done = true;

		ElementMatches matches = sender as ElementMatches;
		if (matches != null && matches.Success && matches.Contains(this))
		{
			done = clear();
		}
		else
		{
			done = base.onHit(sender);
		}

		return done;
	}

	protected virtual bool isMatched(IElement pattern)
	{
		return pattern is IElementMatchable && pattern.Status == ElementStatus.NONE;
	}

	public bool Matches(IElement pattern, ElementMatches elementMatches)
	{
		bool done = isMatched(pattern);
		if (elementMatches != null && done)
			elementMatches.Add(this);
		return done;
	}
}
