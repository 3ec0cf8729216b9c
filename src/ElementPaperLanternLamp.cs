/*
 * Movable single-charge lamp with one of four random colors that regains its charge through a
 * retain/release cycle. The color is drawn at construction and again on each reuse, and is carried
 * in the saved data and the descriptor along with the charge. retain works only while the lamp is
 * on the grid and resets Changed, and any SetCharge sets it. release adds one charge back only if
 * nothing changed in between and the charge is below one. Clearing is gated by the mechanic, which
 * is also told on clearOut.
 */
using UnityEngine;
using System;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

public sealed class ElementPaperLanternLamp : ElementResistibleAbstract, IElementMovable
{
	public enum Color
	{
		AQUA,
		GREEN,
		PINK,
		PURPLE
	};

	private Color color;

	private static int ColorsMax;

    public const int MAX_CHARGE = 1;

	static ElementPaperLanternLamp()
	{
		// Counted once from the enum, so adding a color widens the random range.
		ColorsMax = Enum.GetValues(typeof(Color)).Length;
	}

	public ElementPaperLanternLamp() : base(ElementType.PAPER_LANTERN_LAMP, MAX_CHARGE)
	{
		SetColor();
	}

	[Inject(ElementType.PAPER_LANTERN_LAMP)]
	public override IPool elementPool { get; set; }

	[Inject]
	public MechanicPaperLanternLamp mechanic { get; set; }

	public bool Retain { get; private set; }

	public bool Changed { get; private set; }

	public override void onInstantiated()
	{
		base.onInstantiated();
		SetColor();
		Retain = false;
		Changed = false;
	}

	public Color GetColor()
	{
		return this.color;
	}

	public void SetColor(Color? newColor = null)
	{
		this.color = newColor == null ? (Color)UnityEngine.Random.Range(0, ColorsMax) : newColor.Value;
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.color = (int)color;
		return data;
	}

	public override ElementDescriptor Descriptor
	{
		get { return new ElementDescriptor(Type, (int)color, GetCharge()); }
	}

	protected override void SetCharge(int newCharge)
	{
		base.SetCharge(newCharge);
		Changed = true;
	}

	public void retain()
	{
		if (!Retain && grid.ContainsElement(this))
		{
			Retain = true;
			Changed = false;
		}
	}

	public void release()
	{
		if (Retain)
		{
			Retain = false;

			var charge = this.GetCharge();
			if (!Changed && charge < MAX_CHARGE)
			{
				SetCharge(charge + 1);
			}
		}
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
