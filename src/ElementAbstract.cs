/*
 * Shared base for grid elements. It holds an identity token, a type, the current and last cell,
 * and a status whose changes drive the grid's activity count. Every change to a status other than
 * NONE calls grid.BeginActivity, and every change back to NONE calls grid.EndActivity. A return to
 * NONE from CLEARING also removes the element from its cell, returns it to its pool and tells the
 * recorded hit sender that the hit is complete. clear starts that CLEARING phase, and hit records
 * the sender before the overridable onHit decides what happens.
 */
using System;
using strange.extensions.pool.api;
using UnityEngine;

public abstract class ElementAbstract : IElement
{
    public static readonly ElementSize size = ElementSize.One;
    /// <summary>
    /// Set by hit and consumed by completeHit once clearing finishes, then reset to null.
    /// </summary>
    private object hitSender;
    private Token token;
    /// <summary>
    /// Keeps the last defined cell after the element is detached, while holder becomes Undefined.
    /// </summary>
    private CellHolder lastHolder;
    private CellHolder holder;
    private readonly ElementType type;
    private ElementStatus status;

    public ElementAbstract(ElementType type)
    {
        this.type = type;
    }

    [Inject]
    public Grid grid { get; set; }

    public virtual IPool elementPool { get; set; }

    [Inject]
    public ActiveElementList activeElementList { get; set; }

    [Inject]
    public ScoreMeter scoreMeter { get; set; }

    [Inject]
    public LevelObjectiveInterface levelObjective { get; set; }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    [Inject]
    public QuestManager questManager { get; set; }

    public TutorialType tutorialType { get; set; }

    public Token Token
    {
        get { return token; }
    }

    public virtual ElementSize Size
    {
        get { return size; }
    }

    public CellRC RC
    {
        get { return holder.rc; }
    }

    public ElementLayer Layer
    {
        get { return holder.layer; }
    }

    public virtual ElementLayer LayerDefault
    {
        get { return ElementLayer.TOP; }
    }

    public CellHolder LastHolder
    {
        get { return lastHolder; }
    }

    public CellHolder Holder
    {
        get { return holder; }
    }

    public ElementType Type
    {
        get { return type; }
    }

    public virtual ElementDescriptor Descriptor
    {
        get { return new ElementDescriptor(type); }
    }

    public DateTime Stated { get; private set; }

    public ElementStatus Status
    {
        get { return status; }
        set { setStatus(value); }
    }

    /// <summary>
    /// Setting the same status does nothing. For example, NONE to CLEARING begins an activity;
    /// CLEARING back to NONE stamps Stated, runs clearOut and onCleared, then ends the activity.
    /// </summary>
    private void setStatus(ElementStatus newStatus)
    {
        if (status != newStatus)
        {
            ElementStatus oldStatus = status;
            status = newStatus;
            if (newStatus != ElementStatus.NONE)
            {
                grid.BeginActivity();
                return;
            }
            else
            {
                Stated = DateTime.UtcNow;
                if (oldStatus == ElementStatus.CLEARING)
                {
                    clearOut();
                    onCleared();
                }

                // Runs after the clear-out steps, so the grid counts the element as active until
                // its cleanup is done.
                grid.EndActivity();
            }
        }
    }

    [PostConstruct]
    public void onPostConstruct()
    {
        onInstantiated();
    }

    /// <summary>
    /// Called from PostConstruct and by ElementPool each time it hands an instance out, so a reused
    /// object gets a new token and no cell or hit sender.
    /// </summary>
    public virtual void onInstantiated()
    {
        token = global::Token.create();
        holder = lastHolder = CellHolder.Undefined;
        hitSender = null;
    }

    public virtual ElementData toElementData()
    {
        // Only a TOP-layer element that also implements IElementMovable is reported as swappable.
        ElementData elementData = new ElementData()
        {
          token = Token,
          type = Type,
          size = Size,
          rc = RC,
          layer = Layer,
          isSwappable = Layer == ElementLayer.TOP && this is IElementMovable
        };
        return elementData;
    }

    /// <summary>
    /// A defined holder sets both holder and lastHolder and returns true. Undefined detaches the
    /// element and returns false: holder (3,4) becomes lastHolder, and holder becomes Undefined.
    /// </summary>
    public virtual bool SetCellHolder(CellHolder newCellHolder)
    {
        bool done = false;
        if (newCellHolder != CellHolder.Undefined)
        {
            holder = lastHolder = newCellHolder;
            done = true;
        }

        if (!done && holder != CellHolder.Undefined)
        {
            lastHolder = holder;
            holder = CellHolder.Undefined;
        }

        return done;
    }

    public virtual bool IsShuffling
    {
        get { return true; }
    }

    /// <summary>
    /// This only acts when the status is NONE, so a second clear during CLEARING, MOVING or
    /// CREATING returns false. An element on the top layer also hits the SUBSTATE cell below it.
    /// </summary>
    public virtual bool clear(bool visible = true)
    {
        bool done = false;
        if (Status == ElementStatus.NONE)
        {
            Status = ElementStatus.CLEARING;
            // Keeps the element in the active list for the whole clearing phase.
            activeElementList.Retain(this);
            if (Layer == ElementLayer.TOP)
                grid.hitCellHolder(new CellHolder(RC, ElementLayer.SUBSTATE), this);
            // The goal is measured as hidden when visible is false, and then neither the view nor
            // the score is updated.
            GoalData? goalData = levelObjective.MeasureGoal(Descriptor, visible == false);
            questManager.CheckCollectElement(Descriptor);
            if (visible)
            {
                viewInterface.ClearElement(Token, goalData);
                scoreMeter.score(this, true);
            }

            done = true;
        }

        return done;
    }

    public virtual void onCleared()
    {
        completeHit();
    }

    private void completeHit()
    {
        // Only ElementAbstract senders hear of completion, and the sender is dropped so it is
        // notified at most once.
        if (hitSender is ElementAbstract)
            (hitSender as ElementAbstract).onHitComplete(this);
        hitSender = null;
    }

    protected virtual void onHitComplete(IElement receiver)
    {
    }

    public virtual void clearOut()
    {
        grid.clearCellHolder(Holder);
        returnInstance();
    }

    private void returnInstance()
    {
        // An element with no pool assigned is simply not returned anywhere.
        if (elementPool != null)
            elementPool.ReturnInstance(this);
    }

    public bool hit(object sender)
    {
        bool done = false;
        // Hits are ignored while CREATING. The sender is stored before onHit so that a clear
        // started there can report back when it completes.
        if (Status != ElementStatus.CREATING)
        {
            hitSender = sender;
            done = onHit(sender);
        }

        return done;
    }

    public virtual bool onHit(object sender)
    {
        bool done = false;
        // The base rule clears only when the sender is an IBoostable other than this element.
        if (sender is IBoostable && sender != this)
            done = clear();
        return done;
    }

    public void Accept(ElementVisitorInterface elementVisitor)
    {
        if (elementVisitor != null)
            elementVisitor.VisitElement(this);
    }
}
