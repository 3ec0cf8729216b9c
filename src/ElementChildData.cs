/// <summary>
/// Copy of ElementData without its child field, so that one child can be nested inside ElementData,
/// since a struct cannot contain itself. The implicit conversion copies every field across.
/// </summary>
public struct ElementChildData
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

	public ElementChildData(ElementData elementData)
	{
		this.token = elementData.token;
		this.type = elementData.type;
		this.color = elementData.color;
		this.charge = elementData.charge;
		this.size = elementData.size;
		this.rc = elementData.rc;
		this.layer = elementData.layer;
		this.isSwappable = elementData.isSwappable;
		this.option = elementData.option;
	}

	public static implicit operator ElementChildData(ElementData elementData)
	{
		return new ElementChildData(elementData);
	}
}
