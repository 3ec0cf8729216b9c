/*
 * Inert placeholder of type NONE that never reacts to hits and never clears. It runs the base
 * setup once in its constructor and makes onInstantiated a no-op.
 */
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementSpawn : ElementAbstract, IElementMovable
{
	public ElementSpawn() : base(ElementType.NONE)
	{
		base.onInstantiated();
	}

	[Inject(ElementType.NONE)]
	public override IPool elementPool { get; set; }

	public override bool onHit(object sender)
	{
		return false;
	}

	public override bool clear(bool visible = true)
	{
		return false;
	}

	public override void onInstantiated()
	{
	}
}
