/// <summary>
/// Identifies an element kind by type, color and charge. Equals compares all three fields. The hash
/// shifts and XORs them: charge 1, color 2 and type hash 3 give ((4 ^ 2) &lt;&lt; 2) ^ 3 = 27.
/// </summary>
public struct ElementDescriptor
{
	public ElementType type;
	public int color;
	public int charge;

	public ElementDescriptor(ElementType type, int color = 0, int initialCharge = 0)
	{
		this.type = type;
		this.color = color;
		charge = initialCharge;
	}

	public override int GetHashCode()
	{
		return ((charge << 2 ^ color) << 2 ^ type.GetHashCode());
	}

	public override bool Equals(object obj)
	{
		return obj is ElementDescriptor && this == (ElementDescriptor) obj;
	}

	public bool Equals(ElementDescriptor elementDescriptor)
	{
		return type == elementDescriptor.type && color == elementDescriptor.color && charge == elementDescriptor.charge;
	}

	public static bool operator==(ElementDescriptor a, ElementDescriptor b)
	{
	    if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			return false;
	    return a.Equals(b);
	}

	public static bool operator!=(ElementDescriptor a, ElementDescriptor b)
	{
		return !(a == b);
	}
}
