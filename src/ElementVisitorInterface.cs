/// <summary>
/// Lets a caller pass an IElement to an implementer's VisitElement method.
/// </summary>
public interface ElementVisitorInterface {
    void VisitElement(IElement element);
}
