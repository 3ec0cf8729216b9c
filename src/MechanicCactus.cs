/// <summary>
/// Spreadable mechanic for cacti, whose spread element is a cactus flower. CreateCactus builds a
/// cactus with the given charge and flower kind. CreateSpread asks the flower mechanic for a flower
/// of the origin cactus's kind, or of Kind.NONE when the origin is not a cactus.
/// </summary>
public sealed class MechanicCactus : MechanicSpreadableAbstract
{
	public MechanicCactus () : base (ElementType.CACTUS, ElementType.CACTUS_FLOWER) {}


	[Inject]
	public MechanicCactusFlower mechanicCactusFlower { get; set; }


	public IElement CreateCactus (ElementCactusFlower.Kind kind, int charge = 1)
	{
		// If the base factory returns something other than a cactus, including null, it is
		// returned unchanged with no kind set.
		IElement element = base.createElement (charge);
		if (element is ElementCactus) {
			(element as ElementCactus).SetFlowerColor (kind);
		}
		return element;
	}


	public override IElement CreateSpread (ElementSpreadableAbstract originElement)
	{
		ElementCactusFlower.Kind color = ElementCactusFlower.Kind.NONE;

		ElementCactus cactus = originElement as ElementCactus;
		if (cactus != null) {
			color = cactus.GetFlowerColor ();
		}

		return mechanicCactusFlower.createElement (color);
	}
}
