/// <summary>
/// List of matched elements with a shape. Success means the list is non-empty, and Copy keeps the
/// shape in a new list.
/// </summary>
public sealed class ElementMatches : ElementList
{
	public MatchShape Shape;

	public ElementMatches() : base(5)
	{
	}

	public ElementMatches(ElementMatches that) : base(that)
	{
		Shape = that.Shape;
	}

	public bool Success
	{
		get { return Count > 0; }
	}

	public ElementMatches Copy()
	{
		return new ElementMatches(this);
	}
}
