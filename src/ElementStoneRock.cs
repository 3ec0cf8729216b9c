/*
 * Double-sized resistible rock with four charges that leaves all hit handling to the base class.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public class ElementStoneRock : ElementResistibleAbstract
{
	public const int MAX_CHARGE = 4;

	public static readonly ElementSize size = ElementSize.Double;

	public ElementStoneRock()
		: base(ElementType.STONE_ROCK, MAX_CHARGE)
	{
	}

	[Inject(ElementType.STONE_ROCK)]
	public override IPool elementPool { get; set; }

	public override ElementSize Size
	{
		get { return size; }
	}
}
