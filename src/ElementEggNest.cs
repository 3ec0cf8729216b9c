/*
 * Nest that fills by catching eggs: each egg whose RC equals the nest's RC.up adds one charge and
 * scores, up to three.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementEggNest : ElementChargeableAbstract
{
	public const byte MAX_CHARGE = 3;

	public static bool CLEAR_COMPLETE = true;

	public ElementEggNest()
		: base(ElementType.EGG_NEST, MAX_CHARGE)
	{
	}

	[Inject(ElementType.EGG_NEST)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicEggNest mechanic { get; set; }

	public void CatchEgg(IElement egg)
	{
		resist(egg);
	}

	protected override bool resist(IElement activator)
	{
		var ret = true;
		if (activator is ElementEgg)
		{
			if (RC.up == activator.RC)
			{
				var charge = GetCharge();
				if (charge < MAX_CHARGE)
				{
					SetCharge(charge += 1);
					scoreMeter.score(this);
					// At full charge the nest is marked for removal when CLEAR_COMPLETE is set;
					// otherwise the level goal is measured with the nest left in place.
					if (charge == MAX_CHARGE)
					{
						if (CLEAR_COMPLETE)
						{
							mechanic.MarkNestToRemove(this);
						}
						else
						{
							levelObjective.MeasureGoal(Descriptor, true);
						}
					}
				}
			}
		}
		return ret;
	}
}
