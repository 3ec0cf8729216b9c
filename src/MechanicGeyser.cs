/*
 * Creates geysers with a spread quantity and, when a geyser spreads, returns a random booster: a
 * random stripe type 30% of the time, TIMEBOMB_3 30% and ROCKET 40%.
 */
using UnityEngine;

public sealed class MechanicGeyser : MechanicSpreadableAbstract
{
	public MechanicGeyser() : base(ElementType.GEYSER, ElementType.NONE)
	{
	}
		
	public IElement CreateGeyser(int spreadQuantity, int charge = ElementGeyser.CHARGE.DEFAULT)
	{
		IElement element = createElement(charge);
		if (element is ElementGeyser)
		{
			(element as ElementGeyser).SetSpreadQuantity(spreadQuantity);
		}
		return element;
	}

	public override IElement CreateSpread(ElementSpreadableAbstract originElement)
	{
		IElement element = null;
		ElementGeyser elementGeyser = originElement as ElementGeyser;
		if (elementGeyser != null)
		{
			// Integer Range gives 0..99, so for example 45 falls in 30..59 and picks TIMEBOMB_3.
			int boosterTypeRandom = Random.Range (0, 100);
			BoosterType boosterType =  boosterTypeRandom < 30 ? elementCreator.randomStripeBoosterType():
				boosterTypeRandom < 60 ? BoosterType.TIMEBOMB_3: BoosterType.ROCKET;
			element = elementCreator.createBooster (boosterType);
		}
		return element;
	}
}
