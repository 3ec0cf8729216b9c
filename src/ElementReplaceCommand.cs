/*
 * Replaces grid elements with new ones in two phases. setReplacement queues a source/destination
 * pair, and Execute clears each queued source, puts its destination in the source's last cell,
 * marks it CREATING and tells the view. onReplacingFinish, on the view's finish notice, settles
 * that destination and retires the pair. Pair objects move between a stack of free entries and a
 * list of queued or running ones. When the list empties, a one-shot completion handler runs if one
 * is set; otherwise the active element list is released.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

public sealed class ElementReplaceCommand : MatchGameCoroutineAbstract
{
    /// <summary>
    /// Number of pair objects built up front; the pool grows by one past this whenever the stack
    /// runs dry.
    /// </summary>
    private const int REPLACEMENT_CAPACITY = 40;

    private const ElementStatus SOURCE_STATUS=ElementStatus.PENDING;
    private const ElementStatus DESTINATION_STATUS=ElementStatus.CREATING;

    /// <summary>
    /// Holds both inactive pairs, which wait for Execute, and active pairs, which wait for
    /// onReplacingFinish.
    /// </summary>
    private List<ElementReplacement> replacementList = new List<ElementReplacement>(REPLACEMENT_CAPACITY);
    private Stack<ElementReplacement> replacementStack = new Stack<ElementReplacement>(REPLACEMENT_CAPACITY);
    private Action onCompleteHandler;

    public ElementReplaceCommand()
    {
        addReplacement(REPLACEMENT_CAPACITY);        
        onCompleteHandler=null;
    }

    [Inject]
    public ActiveElementList activeElementList { get; set; }

    private void addReplacement(int count)
    {
        for (int i = 0; i< count; i++)
        {
            replacementStack.Push(new ElementReplacement());
        }
    }

    /// <summary>
    /// The handler fires once, because completeIfEmpty clears it after invoking it, so later
    /// completions release the active element list instead.
    /// </summary>
    public void onComplete(Action handler)
    {
        onCompleteHandler=handler;
    }

    /// <summary>
    /// A null source is ignored. Execute only runs pairs whose source is still PENDING, so a source
    /// whose status changes before then is dropped.
    /// </summary>
    public void setReplacement(IElement source, IElement destination, bool clearOut=true)
    {
        if (source!=null)
        {      
            source.Status=ElementStatus.PENDING;

            if (replacementStack.Count()==0)
            {
                addReplacement(1);
            }
            
            ElementReplacement replacement=replacementStack.Pop();
            replacement.isActive=false;
            replacement.source = source;
            replacement.destination = destination;
            replacement.clearOut = clearOut;
            replacementList.Add(replacement);
        }
    }

    public void Execute()
    {
        bool dropped=false;
        int replacementCount=replacementList.Count();
		for (int i = 0; i < replacementCount; i++)
        {
            ElementReplacement replacement = replacementList[i];

			// Active pairs that fail this test stay in the list for onReplacingFinish. Inactive
			// ones that fail it, such as a pair with a null destination, are recycled below.
			if (replacement != null && !replacement.isActive && replacement.source!=null && replacement.source.Status==ElementStatus.PENDING && replacement.destination!=null)
			{
                replacement.source.Status=ElementStatus.NONE;
                
                if (replacement.clearOut)
                {
                    replacement.source.clearOut();
                }
                else
                {
                    grid.clearCellHolder(replacement.source.Holder);
                }

                grid.setElement(replacement.destination, replacement.source.LastHolder);

                replacement.destination.Status=ElementStatus.CREATING;
                
                replacement.isActive=true;

                // The event data is built before source is nulled, so it still carries the source
                // token; destination is kept so onReplacingFinish can match the pair.
                viewInterface.elementReplacingStart(replacement.toElementReplaceData());

                replacement.source=null;
            }
            else if (replacement == null || !replacement.isActive)
            {
                if (replacement != null)
                {
                    replacement.clear();
                    replacementStack.Push(replacement);
                }
                // Entries are nulled rather than removed, so indices and the cached count stay
                // valid; RemoveAll compacts the list after the loop.
                replacementList[i]=null;
                dropped=true;
            }
        }              

        if (dropped)
        {
            replacementList.RemoveAll(r => r == null);
            completeIfEmpty();
        }
    }
    
    public void onReplacingFinish(ElementReplaceData elementReplaceData)
    {
        IElement element=grid.getElement(elementReplaceData.destination.token);
        // Only a destination still in CREATING is settled, but completeIfEmpty runs either way, so
        // any finish notice can trigger completion once nothing is left.
        if (element!=null && element.Status==ElementStatus.CREATING)
        {
            element.Status=ElementStatus.NONE;

            int replacementCount=replacementList.Count();
            for (int i = 0; i < replacementCount; i++)
            {
                ElementReplacement replacement = replacementList[i];

				if (replacement != null && replacement.isActive && replacement.destination==element)
				{
                    // Removing inside the loop is sound only because the loop breaks right after.
                    replacementList.RemoveAt(i);
					replacement.clear();
                    replacementStack.Push(replacement);
                    break;
				}
			}
        }

        completeIfEmpty();
    }

    private void completeIfEmpty()
    {
        if (replacementList.Count() == 0)
        {
            if (onCompleteHandler!=null)
            {        
                onCompleteHandler.Invoke();
                onCompleteHandler=null;
            }
            else
            {
                activeElementList.Release();
            }
        }
    }
    
    /// <summary>
    /// Pooled record of one pair. The constructor calls clear, so a fresh record has clearOut true
    /// despite the field initializer.
    /// </summary>
    private class ElementReplacement
    {
        public IElement source;
        public IElement destination;
        public bool isActive=false;
        public bool clearOut=false;

        public ElementReplacement() 
        {
            clear();
        }

        public void clear()
        {
            this.source = null;
            this.destination = null;
            this.isActive = false;
            this.clearOut = true;
        }

        /// <summary>
        /// A null side becomes a default Token or a default ElementData.
        /// </summary>
        public ElementReplaceData toElementReplaceData()
        {
            return new ElementReplaceData(
                source!=null?source.Token:default(Token), 
                destination!=null?destination.toElementData():default(ElementData));
        }
    }
}

public struct ElementReplaceData
{
    public Token source;
    public ElementData destination;

    public ElementReplaceData(Token source, ElementData replacement)
    {
        this.source = source;
        destination = replacement;
    }

    public ElementReplaceData(IElement source, IElement replacement)
    {
        this.source = source != null ? source.Token: default(Token); ;
        this.destination = replacement != null ? replacement.toElementData() : default(ElementData); ;
    }
}
