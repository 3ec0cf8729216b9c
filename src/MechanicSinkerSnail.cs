/// <summary>
/// Sinker for SINKER_SNAIL elements, using the shared empty-below clearing rule.
/// </summary>
public sealed class MechanicSinkerSnail : MechanicSinker
{
	public MechanicSinkerSnail() : base(ElementType.SINKER_SNAIL)
	{
	}
}
