/*
 * Spider that rides on spider planks, is excluded from shuffling and clears only when the mechanic
 * permits. Its plank link is set and cleared by the plank's SetSpider.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSpider : ElementResistibleAbstract
{
	private ElementSpiderPlank plank;

	public ElementSpider()
		: base(ElementType.SPIDER, 0)
	{
		plank = null;
	}

	[Inject(ElementType.SPIDER)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicSpider mechanic { get; set; }

	public override bool IsShuffling
	{
		get { return false; }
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

	public void SetPlank(ElementSpiderPlank spiderPlank)
	{
		this.plank = spiderPlank;
	}

	private bool HasPlank(out CellHolder plankHolder)
	{
		var ret = plank != null && plank.ContainsSpider(this);
		plankHolder = ret ? plank.Holder : CellHolder.Undefined;
		return ret;
	}

	public void TryToMove()
	{
		// Moves only if its plank still holds it and the mechanic finds a plank next to that cell
		// with at least as much charge. It then goes MOVING, is retained in the active list,
		// passes from the old plank to the new one, and the view animates the swap.
		if (plank != null && plank.ContainsSpider(this))
		{
			var chargedPlank = plank;

			var nextPlank = mechanic.FindPlankNextToCell(chargedPlank.Holder);
			if (nextPlank != null && nextPlank.GetCharge() >= chargedPlank.GetCharge())
			{
				Status = ElementStatus.MOVING;
				activeElementList.Retain(this);
				chargedPlank.SetSpider();
				nextPlank.SetSpider(this);
				viewInterface.SwapSpiderBetweenPlanks(chargedPlank.Token, nextPlank.Token);
			}
		}
	}
}
