/// <summary>
/// Spawns paper lanterns from the top border with spawning always enabled, whatever value is
/// passed, and passes retain and release on to every lamp in Elements. Lamps get an optional
/// colour, which defaults to null.
/// </summary>
public sealed class MechanicPaperLanternLamp : MechanicSpawnableAbstract
{
	public MechanicPaperLanternLamp()
		: base(ElementType.PAPER_LANTERN_LAMP, SpawningBorder.TOP)
	{	
	}

	protected override void SetSpawningEnabled(bool value = true)
	{
		base.SetSpawningEnabled(true);
	}

	protected override bool onRetain()
	{
		// The foreach casts every entry to ElementPaperLanternLamp, so any other element type in
		// Elements throws.
		foreach (ElementPaperLanternLamp lamp in Elements)
		{
			lamp.retain ();
		}
		return base.onRetain ();
	}

	protected override void onRelease()
	{
		foreach (ElementPaperLanternLamp lamp in Elements)
		{
			lamp.release ();
		}
	}

	public IElement createElement(ElementPaperLanternLamp.Color? color, int charge)
	{
		var element = base.createElement (charge) as ElementPaperLanternLamp;
		if (element != null)
		{
			element.SetColor(color);
		}
		return element;
	}

	public override IElement createElement (int charge)
	{
		return createElement (null, charge);
	}
}
