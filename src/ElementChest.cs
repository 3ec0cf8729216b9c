/*
 * Single-charge chest that clear never removes. A resist at charge zero fills it to one and, if
 * the level objective returns a goal for its descriptor, throws the chest's token toward it; later
 * resists go to the base, and resist always reports true.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementChest : ElementResistibleAbstract
{
	private const byte MAX_CHARGE = 1;

	public ElementChest()
		: base(ElementType.CHEST, MAX_CHARGE)
	{
	}

	[Inject(ElementType.CHEST)]
	public override IPool elementPool { get; set; }

	protected override bool resist(IElement activator)
	{
		if (GetCharge() == 0)
		{
			SetCharge(1);
			var goal = levelObjective.MeasureGoal(Descriptor);
			if (goal != null)
			{
				viewInterface.ThrowElementIntoGoal(Token, goal.Value);
			}
		}
		else
		{
			base.resist(activator);
		}

		return true;
	}

	public override bool clear(bool visible = true)
	{
		return false;
	}
}
