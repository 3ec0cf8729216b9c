using System;

/// <summary>
/// NONE is the first member, so it is the value an unset MatchShape field holds.
/// </summary>
public enum MatchShape
{
    NONE,
    VERTICAL,
    HORIZONTAL,
    TEE_SHAPE,
    L_SHAPE,
    MATCH_BOOSTER,
}

/// <summary>
/// Optional traits such as color, cage, charge or matching are declared in the separate IElement*
/// interfaces.
/// </summary>
public interface IElement
{
    TutorialType tutorialType { get; set; }
    Token Token { get; }
    Grid grid { get; set; }
    ElementType Type { get; }
    ElementSize Size { get; }
    CellRC RC { get; }
    ElementLayer Layer { get; }
    ElementLayer LayerDefault { get; }
    CellHolder Holder { get; }
    CellHolder LastHolder { get; }
    DateTime Stated { get; }
    ElementStatus Status { get; set; }

    ElementData toElementData();
    ElementDescriptor Descriptor { get; }

    bool IsShuffling { get; }

    bool SetCellHolder(CellHolder cellHolder);

    //element hitted by something
    bool hit(object sender);

    /// <summary>
    /// visible defaults to true, so callers that omit it get the visible clear.
    /// </summary>
    bool clear(bool visible = true);

    //clear animation complete process node callback
    void onCleared();

    void clearOut();

    //add process node for initializing visual element after instantiated
    void onInstantiated();

    // callee calls this method to notify that the visitor has visited the callee element
    void Accept(ElementVisitorInterface elementVisitor);
}
