/// <summary>
/// Sinker for SINKER_TURTLE elements, using the shared empty-below clearing rule.
/// </summary>
public sealed class MechanicSinkerTurtle : MechanicSinker
{
	public MechanicSinkerTurtle() : base(ElementType.SINKER_TURTLE)
	{
	}
}
