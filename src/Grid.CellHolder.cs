/*
 * Names a slot on the board: a cell position plus the element layer in that cell. Two holders are
 * equal when both fields match, and the hash shifts the cell hash and mixes in the layer. It
 * converts to and from Vector3 as (column, row, layer).
 */
using System;
using UnityEngine;

public struct CellHolder
{
    public CellRC rc;
    public ElementLayer layer;

    public CellHolder(int row, int column, ElementLayer layer) : this(new CellRC(row, column), layer)
    {
        
    }

    public CellHolder(CellRC rc, ElementLayer layer)
    {
        this.rc = rc;
        this.layer = layer;
    }

    public CellHolder(CellHolder value) : this(value.rc, value.layer)
    {
    }

    /// <summary>
    /// Undefined is the undefined cell on the TOP layer.
    /// </summary>
    private static CellHolder undefined = new CellHolder(CellRC.Undefined, ElementLayer.TOP);
    public static CellHolder Undefined { get { return undefined; } }

    /**
     * IEquatable<CellHolder>
     */
    public override int GetHashCode()
    {
        // << binds tighter than ^, so a cell hash of 5 on layer 1 gives (5 << 2) ^ 1 = 21.
        return rc.GetHashCode() << 2 ^ (int) layer;
    }

    public override bool Equals(object obj)
    {
        // The cast unboxes, so a non-CellHolder argument throws InvalidCastException and null
        // throws NullReferenceException.
        return Equals((CellHolder) obj);
    }

    public bool Equals(CellHolder that)
    {
        return rc == that.rc && layer == that.layer;
    }

    public static bool operator ==(CellHolder left, CellHolder right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(CellHolder left, CellHolder right)
    {
        return !left.Equals(right);
    }

    public override string ToString()
    {
        return string.Format("{0} (row:{1}, column:{2}, layer:{3})", this.GetType().Name, rc.row, rc.column,
            layer);
    }

    public static implicit operator Vector3(CellHolder gridCellHolder)
    {
        return new Vector3(gridCellHolder.rc.column, gridCellHolder.rc.row, (int) gridCellHolder.layer);
    }

    public static implicit operator CellHolder(Vector3 vector)
    {
        // The int casts truncate toward zero, so (2.7, 3.9, 0) gives row 3, column 2 on layer 0.
        return new CellHolder((int) vector.y, (int) vector.x, (ElementLayer) (int) vector.z);
    }
}
