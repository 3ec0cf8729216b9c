/*
 * Named list type for CellRC values that forwards the three List<CellRC> constructors.
 */
using System.Collections.Generic;

public class CellRCList: List<CellRC>
{
    public CellRCList(IEnumerable<CellRC> collection) : base(collection)
    {
    }
    
    public CellRCList()
    {
    }

    public CellRCList(int capacity) : base(capacity)
    {
    }
}
