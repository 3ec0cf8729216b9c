/*
 * Row-column coordinate of a grid cell, with value equality, neighbour helpers and conversions to
 * and from Vector2, where x is the column and y the row. Undefined is (-1, -1).
 */
using System;
using UnityEngine;

public struct CellRC
{
    public int row;
    public int column;

    public CellRC(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    /// <summary>
    /// The int casts truncate, so (2.9f, 1.2f) becomes row 2, column 1.
    /// </summary>
    public CellRC(float row, float column) : this((int) row, (int) column)
    {
    }

    public CellRC(CellRC rc) : this(rc.row, rc.column)
    {
    }

    private static CellRC undefined = new CellRC(-1, -1);
    public static CellRC Undefined { get { return undefined; } }

    /**
     * IEquatable<CellRC>
     */
    public override int GetHashCode()
    {
        // Row 3, column 5 gives 12 ^ 5 = 9; distinct cells can share a hash, such as (0, 4) and
        // (1, 0), which both give 4.
        return row << 2 ^ column;
    }

    public override bool Equals(object obj)
    {
        return Equals((CellRC) obj);
    }

    public bool Equals(CellRC rc)
    {
        return column == rc.column && row == rc.row;
    }

    public static bool operator ==(CellRC leftRC, CellRC rightRC)
    {
        return (leftRC.column == rightRC.column) && (leftRC.row == rightRC.row);
    }

    public static bool operator !=(CellRC leftRC, CellRC rightRC)
    {
        return (leftRC.column != rightRC.column) || (leftRC.row != rightRC.row);
    }

    /// <summary>
    /// Cell arithmetic goes through Vector2, so adding Vector2(1, 0) moves one column right, and
    /// fractional results are truncated.
    /// </summary>
    public static implicit operator CellRC(Vector2 vector2)
    {
        return new CellRC((int)vector2.y, (int)vector2.x);
    }

    public static implicit operator Vector2(CellRC rc)
    {
        return new Vector2(rc.column, rc.row);
    }

    public override string ToString()
    {
        return string.Format("{0}({1},{2})", this.GetType().Name, row, column);
    }
    
    /// <summary>
    /// None of the neighbour helpers checks the grid, so (0, 0).up is (-1, 0), a coordinate outside
    /// any row.
    /// </summary>
    public CellRC up
    {
        get { return new CellRC(row - 1, column); }
    }

    public CellRC down
    {
        get { return new CellRC(row + 1, column); }
    }

    public CellRC left
    {
        get { return new CellRC(row, column - 1); }
    }

    public CellRC right
    {
        get { return new CellRC(row, column + 1); }
    }
}
