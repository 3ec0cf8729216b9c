/// <summary>
/// Spreadable mechanic that pairs CLAM elements with CLAM_PEARL as their spread type, with nothing
/// added to the base class.
/// </summary>
public sealed class MechanicClamPearl : MechanicSpreadableAbstract
{
	public MechanicClamPearl () : base (ElementType.CLAM, ElementType.CLAM_PEARL) {}
}
