/*
 * Double-sized plate holding up to five charges, with the current charge carried in its
 * descriptor.
 */
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementFruitPlate : ElementResistibleAbstract
{
	public static readonly ElementSize size = ElementSize.Double;

	public const int MAX_FRUITS = 6;

	public const int MAX_CHARGE = 5;

	public ElementFruitPlate()
		: base(ElementType.FRUIT_PLATE, MAX_CHARGE)
	{
	}

	[Inject(ElementType.FRUIT_PLATE)]
	public override IPool elementPool { get; set; }

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, 0, GetCharge()); }
	}

	public override ElementSize Size
	{
		get { return size; }
	}

	protected override bool resist(IElement activator)
	{
		// Only a successful base resist measures the level objective; if that returns a goal, the
		// plate's token is thrown toward it in the view.
		var ret = base.resist(activator);
		if (ret)
		{
			var goal = levelObjective.MeasureGoal(Descriptor);
			if (goal != null)
			{
				viewInterface.ThrowElementIntoGoal(Token, goal.Value);
			}
		}
		return ret;
	}
}
