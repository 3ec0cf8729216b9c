/*
 * Simple colored element that switches to a queued next color each time it is released after a
 * retain. resetColor applies the queued color through EnsureColor, draws a fresh next color, sets
 * CHANGING, retains itself in the active list and sends its data to the view. toElementData puts
 * the next color in option.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementColorChanging : ElementSimpleAbstract
{
	private ElementColor nextColor;

	public ElementColorChanging()
		: base(ElementType.COLOR_CHANGING)
	{
	}

	[Inject(ElementType.COLOR_CHANGING)]
	public override IPool elementPool { get; set; }

	[Inject]
	public ElementCreator elementCreator { get; set; }

	[Inject]
	public MechanicColorChanging mechanic { get; set; }

	public bool Retain { get; private set; }

	public override void onInstantiated()
	{
		base.onInstantiated();
		nextColor = ElementColor.NONE;
		Retain = false;
	}

	public void retain()
	{
		if (!Retain)
		{
			Retain = true;
		}
	}

	public void release()
	{
		if (Retain)
		{
			Retain = false;
			resetColor();
		}
	}

	private void resetColor()
	{
		Color = elementCreator.EnsureColor(nextColor);

		// At most six random draws to get a next color that is not NONE and differs from the
		// current color; after six it may still be equal.
		for (int i = 6; i > 0 && (nextColor == ElementColor.NONE || nextColor == Color); i--)
		{
			nextColor = elementCreator.RandomColor();
		}

		Status = ElementStatus.CHANGING;
		activeElementList.Retain(this);
		viewInterface.onElementChanged(toElementData());
	}

	public override bool clear(bool visible = true)
	{
		var ret = false;

		if (mechanic.canClear(this))
		{
			ret = base.clear(visible);
		}

		return ret;
	}

	public override void clearOut()
	{
		mechanic.clear(this);
		base.clearOut();
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.option = new ElementDescriptor(data.type, (int)nextColor, 0);
		return data;
	}
}
