/// <summary>
/// Passes the mechanic's retain and release on to every charging flower it holds. The foreach casts
/// each element in Elements to ElementChargingFlower.
/// </summary>
public sealed class MechanicChargingFlower : MechanicElementAbstract
{
	public MechanicChargingFlower () : base (ElementType.BLOCKER_CHARGING_FLOWER) {}


	protected override bool onRetain ()
	{
		foreach (ElementChargingFlower flower in Elements) {
			flower.retain ();
		}

		return base.onRetain ();
	}


	protected override void onRelease ()
	{
		foreach (ElementChargingFlower flower in Elements) {
			flower.release ();
		}
	}
}
