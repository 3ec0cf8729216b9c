using System.Collections.Generic;

/// <summary>
/// List of elements whose constructors pass a collection or a capacity straight through to List.
/// </summary>
public class ElementList : List<IElement>
{
    public ElementList(IEnumerable<IElement> collection) : base(collection)
    {
    }

    public ElementList() : base()
    {
    }

    public ElementList(int capacity) : base(capacity)
    {
    }
}
