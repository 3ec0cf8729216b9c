using System.Collections.Generic;

/// <summary>
/// Equality comparer that uses ElementDescriptor's own Equals and GetHashCode, for collections
/// keyed by descriptor.
/// </summary>
public struct ElementDescriptorComparer : IEqualityComparer<ElementDescriptor>
{
	public bool Equals(ElementDescriptor x, ElementDescriptor y)
	{
		return x.Equals(y);
	}

	public int GetHashCode(ElementDescriptor obj)
	{
		return obj.GetHashCode();
	}
}
