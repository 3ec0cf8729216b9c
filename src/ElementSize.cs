/*
 * Integer width and height pair with value equality, conversions to and from Vector2, and shared
 * 1x1 and 2x2 instances.
 */
using System;
using UnityEngine;

public struct ElementSize
{
    private static ElementSize unitSize = new ElementSize(1, 1);
    private static ElementSize doubleSize = new ElementSize(2, 2);

    public int width;
    public int height;

    public ElementSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }
    
    public override int GetHashCode()
    {
        // Shift binds tighter than XOR, so (2,2) hashes to 8^2 = 10 and (1,1) to 4^1 = 5.
        return this.height << 2 ^ this.width;
    }
    
    public override bool Equals(object obj)
    {
        // Unboxing throws for a null or a non-ElementSize argument.
        return this.Equals((ElementSize)obj);
    }
    
    public bool Equals(ElementSize size)
    {
        return this.width == size.width && this.height == size.height;
    }

    public static bool operator == (ElementSize leftSize, ElementSize rightSize)
    {   
	return leftSize.width == rightSize.width && leftSize.height == rightSize.height;     
    }

    public static bool operator !=(ElementSize leftSize, ElementSize rightSize)
    {   
	return leftSize.width != rightSize.width || !(leftSize.height == rightSize.height);     
    }

    public static implicit operator ElementSize(Vector2 vector2)
    {
        // Casting to int truncates toward zero, so (1.9, -0.5) becomes (1, 0).
        return new ElementSize((int)vector2.x, (int)vector2.y);
    }
    
    public static implicit operator Vector2(ElementSize size)
    {
        return new Vector2(size.width, size.height);
    }
    
    public override string ToString()
    {
        return string.Format("{0}({1},{2})", this.GetType().Name, this.width, this.height);
    }

    /// <summary>
    /// Returned by value, so callers get a copy and cannot alter the shared instance.
    /// </summary>
    public static ElementSize One 
    {
        get
        {
            return unitSize;
        }
    }

    public static ElementSize Double { 
        get{
        return doubleSize;
        } 
    }
}
