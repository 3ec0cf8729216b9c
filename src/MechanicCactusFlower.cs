/// <summary>
/// Spawns cactus flowers from the top border. createElement sets the requested kind when the
/// spawned element is a cactus flower, and the parameterless override asks for Kind.NONE.
/// </summary>
public sealed class MechanicCactusFlower : MechanicSpawnableAbstract
{
	public MechanicCactusFlower () : base (ElementType.CACTUS_FLOWER, SpawningBorder.TOP) {}


	public IElement createElement (ElementCactusFlower.Kind kind)
	{
		IElement element = base.createElement ();
		if (element is ElementCactusFlower) {
			(element as ElementCactusFlower).SetKind (kind);
		}
		return element;
	}


	public override IElement createElement ()
	{
		return createElement (ElementCactusFlower.Kind.NONE);
	}
}
