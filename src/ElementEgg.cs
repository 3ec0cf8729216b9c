/*
 * Movable egg, excluded from shuffling, that refuses to clear while the egg-nest mechanic still
 * contains it.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementEgg : ElementAbstract, IElementMovable
{
	public ElementEgg()
		: base(ElementType.EGG)
	{
	}

	[Inject(ElementType.EGG)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicEggNest mechanic { get; set; }

	public override bool IsShuffling
	{
		get { return false; }
	}

	public override bool clear(bool visible = true)
	{
		var ret = false;

		if (!mechanic.Contains(this))
		{
			ret = base.clear(visible);
		}

		return ret;
	}
}
