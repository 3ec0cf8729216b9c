/// <summary>
/// Snapshot of an element's state, as built by toElementData and its overrides. child carries one
/// nested element, such as a cage's protegee. Holder reads and writes rc and layer together as one
/// CellHolder. Converting from ElementChildData copies the shared fields and leaves child at its
/// default.
/// </summary>
public struct ElementData
{
    public Token token;
    public ElementType type;
    public int color;
    public int charge;
    public ElementSize size;
    public CellRC rc;
    public ElementLayer layer;
    public bool isSwappable;
    public ElementDescriptor option;
    public ElementChildData child;

    public ElementData(ElementChildData data)
    {
        this.token = data.token;
        this.type = data.type;
        this.color = data.color;
        this.charge = data.charge;
        this.size = data.size;
        this.rc = data.rc;
        this.layer = data.layer;
        this.isSwappable = data.isSwappable;
        this.option = data.option;
        this.child = default(ElementChildData);
    }

    public CellHolder Holder
    {
        get
        {
            return new CellHolder(rc, layer);
        }

        set
        {
            rc = value.rc;
            layer = value.layer;
        }
    }

    public static implicit operator ElementData(ElementChildData value)
    {
        return new ElementData(value);
    }
}
