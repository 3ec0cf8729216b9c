/*
 * Substate grass that starts retained and is released by its first hit from a booster or a
 * matchable sender. Releasing measures the level goal and, if the grass sits in a cell, starts its
 * creation in the view. Later hits do nothing until retain is called again.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSpreadingGrass : ElementAbstract
{
	private bool Retain;

	public ElementSpreadingGrass() : base(ElementType.SPREADING_JELLY)
	{
		Retain = true;
	}

	[Inject]
	public MechanicSpreadingGrass mechanic { get; set; }

	[Inject(ElementType.SPREADING_JELLY)]
	public override IPool elementPool { get; set; }

	public override void onInstantiated()
	{
		base.onInstantiated();
		Retain = true;
	}

	public override ElementLayer LayerDefault
	{
		get { return ElementLayer.SUBSTATE; }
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
			levelObjective.MeasureGoal(Descriptor, true);
			if (Holder != CellHolder.Undefined)
			{
				viewInterface.onElementCreatingStart(toElementData());
			}
		}
	}

	public override bool onHit(object sender)
	{
		var ret = false;
		if (Retain)
		{
			if (sender is IBoostable || sender is IElementMatchable)
			{
				release();
				ret = true;
			}
		}
		return ret;
	}
}
