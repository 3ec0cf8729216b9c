/*
 * Matchable, movable cactus flower whose kind (red or blue) feeds its descriptor, its saved data
 * color and its match test, so only flowers of the same kind match. Clearing goes through the
 * injected mechanic: clear reaches the base only when canClear allows, and clearOut tells the
 * mechanic before the base teardown.
 */
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementCactusFlower : ElementMatchableAbstract, IElementMovable
{
	public enum Kind
	{
		NONE = 0,	// Should always stay as a first member of the enum.
		RED = 1,
		BLUE = 2,
	}

	public const Kind DEFAULT_KIND = Kind.RED;

	private Kind kind;

	public ElementCactusFlower()
		: base(ElementType.CACTUS_FLOWER)
	{
		kind = Kind.NONE;
	}

	[Inject]
	public MechanicCactusFlower mechanic { get; set; }

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, (int)kind); }
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		kind = Kind.NONE;
	}

	public static Kind RandomKind()
	{
		// Integer Random.Range excludes the upper bound, so 0–49 gives RED and 50–99 gives BLUE,
		// an even split.
		var i = Random.Range(0, 100);
		return i < 50 ? Kind.RED : Kind.BLUE;
	}

	public void SetKind(Kind value)
	{
		// NONE is never stored here; passing it draws a random kind instead.
		kind = (value == Kind.NONE) ? RandomKind() : value;
	}

	public Kind GetKind()
	{
		return kind;
	}

	protected override bool isMatched(IElement pattern)
	{
		return pattern is ElementCactusFlower && ((ElementCactusFlower)pattern).kind == kind && base.isMatched(pattern);
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.color = (int)kind;
		return data;
	}

	public override bool clear(bool visible = true)
	{
		var ret = false;

		if (mechanic.canClear(this))
		{
			ret = base.clear(visible);
		}

		return ret;
	}

	public override void clearOut()
	{
		mechanic.clear(this);
		base.clearOut();
	}

}
