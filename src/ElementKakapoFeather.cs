/*
 * Simple feather whose clearing is gated by the mechanic. On an allowed clear it first aims its
 * view at the kakapo the mechanic finds, if there is one, then clears through the base.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementKakapoFeather : ElementSimpleAbstract
{
	public ElementKakapoFeather() : base(ElementType.KAKAPO_FEATHER)
	{
	}

	[Inject(ElementType.KAKAPO_FEATHER)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicKakapoFeather mechanic { get; set; }

	[Inject]
	public ElementCreator elementCreator { get; set; }

	public override bool clear(bool visible = true)
	{
		var clear = false;
		if (mechanic.canClear(this))
		{
			var element = mechanic.FindKakapo();
			if (element != null)
			{
				viewInterface.SetElementTarget(Token, element.Token);
			}

			clear = base.clear(visible);
		}
		return clear;
	}

	public override void clearOut()
	{
		// The mechanic is told before the base clearOut runs.
		mechanic.clear(this);
		base.clearOut();
	}
}
