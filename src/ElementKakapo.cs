/*
 * Kakapo with one of three colors, magenta by default and again on reuse, that ignores hits and is
 * excluded from shuffling. Its color goes into both its saved data and its descriptor, so kakapos
 * of different colors are distinct.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementKakapo : ElementAbstract
{
	public enum Color
	{
		MAGENTA,
		BLUE,
		TEAL,
	}

	public const Color DEFAULT_COLOR = Color.MAGENTA;

	private Color color;

	public ElementKakapo() : base(ElementType.KAKAPO)
	{
		color = Color.MAGENTA;
	}

	[Inject(ElementType.KAKAPO)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicKakapoFeather mechanic { get; set; }

	public override bool IsShuffling
	{
		get { return false; }
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		color = Color.MAGENTA;
	}

	public override bool onHit(object sender)
	{
		// Always false; hits never affect the kakapo.
		return false;
	}

	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color newColor)
	{
		if (color != newColor)
		{
			color = newColor;
		}
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.color = (int)color;
		return data;
	}

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, (int)color, 0); }
	}
}
