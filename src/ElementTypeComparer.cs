/*
 * Equality comparer for ElementType: values are equal by ==, and each hashes to its integer value.
 */
using System.Collections.Generic;

public struct ElementTypeComparer : IEqualityComparer<ElementType>
{
	public bool Equals(ElementType x, ElementType y)
	{
		return x == y;
	}
	
	public int GetHashCode(ElementType obj)
	{
		return ((int)obj);
	}
}
