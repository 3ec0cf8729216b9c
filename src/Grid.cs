/*
 * Holds a match-three board as a column-major array of cells and indexes every placed element
 * twice: by its token, and by each cell-and-layer holder it covers. setElement is the one place
 * that writes both maps, and the move, swap and clear routines all go through it. Query helpers
 * walk a lazily built list of active cells to reach top-layer elements, and they feed match
 * finding, random hint selection and hits. Mechanics sit in a key-ordered list for release and
 * lookup, while a separate list of enabled spawning mechanics serves Spawn. init must run before
 * any cell access.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using strange.extensions.injector.api;
using System;
using System.Linq;

public sealed class Grid
{
    /// <summary>
    /// Caches, per column, the first existing cell counting from row 0. GetColumnTopCell fills it
    /// on demand and init empties it.
    /// </summary>
    private Dictionary<int, CellHolder> topCellByColumn = new Dictionary<int, CellHolder>(9);
    /// <summary>
    /// Caches, per column, the last existing cell counting from the bottom row. GetColumnBottomCell
    /// fills it on demand and init empties it.
    /// </summary>
    private Dictionary<int, CellHolder> bottomCellByColumn = new Dictionary<int, CellHolder>(9);
    /// <summary>
    /// Holds the non-null cells gathered from cellArray the first time a walk finds this list
    /// empty. init empties it so the next walk rebuilds it.
    /// </summary>
    private List<Cell> activeCells = new List<Cell>(9 * 9);
    /// <summary>
    /// Scratch list reused by randomCandidateMatches, which fills it through GetTopElements and
    /// clears it before returning.
    /// </summary>
    private ElementList elementList = new ElementList(256);
    /// <summary>
    /// Has one entry per placed element on any layer. Accept(ElementVisitorInterface) walks this
    /// map, so it reaches every layer.
    /// </summary>
    private Dictionary<Token, IElement> elementByTokenMap;
    /// <summary>
    /// Has one entry per holder an element covers, so a 2x2 element appears under four keys that
    /// all point to the same element.
    /// </summary>
    private Dictionary<CellHolder, IElement> elementByCellMap;
    private ElementDataCollector elementDataCollector;
    /// <summary>
    /// Ordered by key. Ordinary mechanics take 0, 1, 2 and so on from nextMechanicListKey, the
    /// cell-track mechanic takes 99 and the pirate mechanic 100, so release and lookup visit those
    /// two last.
    /// </summary>
    private SortedList<int, MechanicInterface> mechanicList = new SortedList<int, MechanicInterface>(14);
    /// <summary>
    /// Mechanics enabled for spawning, which Spawn tries in the order setMechanicEnabled added
    /// them.
    /// </summary>
    private List<MechanicSpawnableInterface> spawningMechanics = new List<MechanicSpawnableInterface>(2);
    /// <summary>
    /// Stays null until first assigned, so the first set of Enabled always reaches the view, even
    /// when it sets false.
    /// </summary>
    private bool? enabled;
    /// <summary>
    /// Column-major: a cell sits at column * RowCount + row. dropCell leaves null slots, which
    /// lookups treat as no cell.
    /// </summary>
    private Cell[] cellArray;
    private int rowCount, columnCount;
    /// <summary>
    /// Counts activities begun and not yet ended; the grid is idle only at zero.
    /// </summary>
    private int activityReferenceCount;
    private const int FIRST_MECHANIC_KEY = 0;
    private const int LAST_MECHANIC_KEY = 100;
    private const int CELL_TRACK_MECHANIC_KEY = 99;
    private const int PIRATE_MECHANIC_KEY = 100;
    private int nextMechanicListKey = 0;

    /// <summary>
    /// Neighbour offsets in the order left, right, up, down. The neighbour searches stop at the
    /// first hit, so this order decides which neighbour wins.
    /// </summary>
    public static Vector2[] directionSet = new Vector2[] {
        Vector2.left,
        Vector2.right,
        Vector2.up,
        Vector2.down
    };

    /// <summary>
    /// Visitor that turns every element in the token map into ElementData. Collect clears and
    /// refills the one list it keeps, so each call returns the same instance. GridData copies that
    /// list, which keeps earlier snapshots intact.
    /// </summary>
    private sealed class ElementDataCollector : ElementVisitorInterface
    {
        private Grid grid;

        private List<ElementData> elementData;

        public ElementDataCollector (Grid grid)
        {
            this.grid = grid;
            this.elementData = new List<ElementData> ();
        }

        public List<ElementData> Collect ()
        {
            elementData.Clear ();
            if (grid != null)
            {
                grid.Accept (this);
            }
            return elementData;
        }

        void ElementVisitorInterface.VisitElement (IElement element)
        {
            if (element != null)
            {
                elementData.Add (element.toElementData ());
            }
        }
    }

    /// <summary>
    /// Board position with a type and an optional track connection token. A new cell starts as
    /// DEFAULT with no token, and its row and column never change.
    /// </summary>
    public sealed class Cell
    {
        private CellRC rc;

        public Cell (CellRC rc) : this (rc.row, rc.column)
        {
        }

        public Cell (int row, int column)
        {
            this.Type = CellType.DEFAULT;
            this.rc = new CellRC (row, column);
            this.TrackConnectionToken = null;
        }

        public CellType Type { get; set; }

        public CellRC RC
        {
            get { return rc; }
        }

        public CellData toCellData ()
        {
            return new CellData (this);
        }

        public int? TrackConnectionToken { get; set; }

        public void Accept (CellVisitorInterface cellVisitor)
        {
            if (cellVisitor != null)
            {
                cellVisitor.VisitCell (this);
            }
        }
    }

    /// <summary>
    /// Both maps use custom comparers, so key equality for Token and CellHolder comes from those
    /// comparers rather than default equality.
    /// </summary>
    public Grid ()
    {
        this.elementByTokenMap = new Dictionary<Token, IElement> (new TokenComparer ());
        this.elementByCellMap = new Dictionary<CellHolder, IElement> (new CellHolderComparer ());
        this.elementDataCollector = new ElementDataCollector (this);
    }

    [Inject]
    public ElementMatchesFinder elementMatchesFinder { get; set; }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    [Inject]
    public IPlayer player { get; set; }

    /// <summary>
    /// Reads false while never assigned. A set notifies the view, with the player's current moves,
    /// only on the first assignment or when the value actually changes.
    /// </summary>
    public bool Enabled
    {
        get
        {
            bool value;
            if (enabled.HasValue)
            {
                value = enabled.Value;
            }
            else
            {
                value = false;
            }
            return value;
        }
        set
        {
            if (!enabled.HasValue || enabled.Value != value)
            {
                enabled = value;
                viewInterface.gridEnabled (enabled.Value, player.Moves);
            }
        }
    }

    /// <summary>
    /// Runs action on each non-null active cell; a null action does nothing.
    /// </summary>
    public void forEachCell (System.Action<Cell> action)
    {
        if (action != null)
        {
            var cells = this.getActiveCells ();
            int length = cells.Count ();
            for (int i = 0; i < length; i++)
            {
                var cell = cells.ElementAt (i);
                if (cell != null)
                {
                    action (cell);
                }
            }
        }
    }

    /// <summary>
    /// Fills the cache from cellArray, skipping null slots, only when the cache is empty. Otherwise
    /// it returns the cached list as is.
    /// </summary>
    private List<Cell> getActiveCells ()
    {
        if (activeCells.Count == 0)
        {
            int length = cellArray.Count ();
            for (int i = 0; i < length; i++)
            {
                var cell = cellArray.ElementAt (i);
                if (cell != null)
                {
                    activeCells.Add (cell);
                }
            }
        }
        return activeCells;
    }

    public void forEachTop (System.Action<IElement> action)
    {
        if (action != null)
        {
            this.forEachCell (cell =>
            {
                var element = this.getTopElement (cell);
                if (element != null)
                {
                    action (element);
                }
            });
        }
    }

    /// <summary>
    /// Visits the top elements of active cells in cache order and stops as soon as predicate
    /// returns false. Empty cells are skipped without calling it.
    /// </summary>
    public void WhileEachTop (System.Predicate<IElement> predicate)
    {
        if (predicate != null)
        {
            bool mustContinue = true;
            var cells = this.getActiveCells ();
            int length = cells.Count ();
            for (int i = 0; mustContinue && i < length; i++)
            {
                var cell = cells.ElementAt (i);
                if (cell != null)
                {
                    var element = this.getTopElement (cell);
                    if (element != null)
                    {
                        mustContinue = predicate (element);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears list, then adds every top element that match accepts. A null match accepts all, and a
    /// null list does nothing.
    /// </summary>
    public void GetTopElements (System.Predicate<IElement> match, ElementList list)
    {
        if (list != null)
        {
            list.Clear ();
            var cells = this.getActiveCells ();
            int length = cells.Count ();
            for (int i = 0; i < length; i++)
            {
                var cell = cells.ElementAt (i);
                if (cell != null)
                {
                    var element = this.getTopElement (cell);
                    if (element != null && (match == null || match (element)))
                    {
                        list.Add (element);
                    }
                }
            }
        }
    }

    public IElement getTopElement (CellRC rc)
    {
        return this.getElement (rc, ElementLayer.TOP);
    }

    public IElement getTopElement (Cell cell)
    {
        return (cell == null) ? null : this.getElement (cell.RC, ElementLayer.TOP);
    }

    /// <summary>
    /// Rejects non-positive sizes without touching state. The return value only says whether a cell
    /// array exists, so it stays true after a rejected call if an earlier init succeeded. A
    /// successful call rebuilds every cell and empties both element maps, the active-cell cache and
    /// the column caches.
    /// </summary>
    public bool init (int rows, int columns)
    {
        if (rows > 0 && columns > 0)
        {
            this.rowCount = rows;
            this.columnCount = columns;
            cellArray = new Cell[this.rowCount * this.columnCount];
            activeCells.Clear ();
            elementByCellMap.Clear ();
            elementByTokenMap.Clear ();

            for (int row = 0; this.hasRow (row); row++)
            {
                for (int column = 0; this.hasColumn (column); column++)
                {
                    var cell = new Cell (row, column);
                    var index = this.getCellArrayIndex (row, column);
                    cellArray.SetValue (cell, index);
                }
            }
            topCellByColumn.Clear ();
            bottomCellByColumn.Clear ();
        }
        return cellArray != null;
    }

    public int RowCount
    {
        get { return this.rowCount; }
    }

    public int ColumnCount
    {
        get { return this.columnCount; }
    }

    /// <summary>
    /// Row 0 is always reported as the top of the board.
    /// </summary>
    public int TopRow
    {
        get { return 0; }
    }

    /// <summary>
    /// Column-major layout: with 9 rows, row 2 of column 3 maps to 3 * 9 + 2 = 29.
    /// </summary>
    private int getCellArrayIndex (int row, int column)
    {
        return column * this.RowCount + row;
    }

    private int getCellArrayIndex (CellRC rc)
    {
        return this.getCellArrayIndex (rc.row, rc.column);
    }

    public Cell this [int row, int column]
    {
        get { return this.getCell (row, column); }
    }

    /// <summary>
    /// Empties a cell slot so that getCell returns null there. The column caches and the
    /// active-cell cache are not updated here.
    /// </summary>
    public void dropCell (CellRC rc)
    {
        if (hasCell (rc))
        {
            int index = this.getCellArrayIndex (rc);
            var cell = cellArray.GetValue (index) as Cell;
            if (cell != null)
            {
                cellArray.SetValue (null, index);
            }
        }
    }

    public Cell getCell (CellRC rc)
    {
        return this.getCell (rc.row, rc.column);
    }

    public void clearCellHolder (CellRC rc, ElementLayer layer)
    {
        this.setElement (null, rc, layer);
    }

    public void clearCellHolder (CellHolder cellHolder)
    {
        this.setElement (null, cellHolder);
    }

    /// <summary>
    /// Returns null both for positions outside the board and for dropped cells.
    /// </summary>
    private Cell getCell (int row, int column)
    {
        Cell cell = null;
        if (this.hasCell (row, column))
        {
            cell = cellArray.GetValue (this.getCellArrayIndex (row, column)) as Cell;
        }
        return cell;
    }

    public void setElement (IElement element, CellRC rc, ElementLayer layer)
    {
        this.setElement (element, new CellHolder (rc, layer));
    }

    /// <summary>
    /// Both places and removes. With a null element it looks up whatever occupies cellHolder and
    /// removes it, switching to that element's own holder so the whole footprint is cleared even
    /// when a covered cell other than the anchor was given. The holder is read before SetCellHolder
    /// resets it to Undefined. Placing does not clear the element's previous holders, so callers
    /// that move an element clear it first, as moveElement does.
    /// </summary>
    public void setElement (IElement element, CellHolder cellHolder)
    {
        bool remove = false;
        if (element == null)
        {
            element = this.getElement (cellHolder);
            if (element != null)
            {
                cellHolder = element.Holder;
            }
            remove = true;
        }

        if (element != null)
        {
            if (remove)
            {
                elementByTokenMap.Remove (element.Token);
                element.SetCellHolder (CellHolder.Undefined);
            }
            else
            {
                elementByTokenMap [element.Token] = element;
                element.SetCellHolder (cellHolder);
            }

            // Walks the footprint relative to the anchor, with x offsets from -(width - 1) to 0
            // and y offsets from 0 to height - 1. For a 2x2 element that gives (-1,0), (0,0),
            // (-1,1) and (0,1); offsets that land on no cell are skipped.
            var elementSize = element.Size;
            Vector2 vectorCor = Vector2.zero;
            while (vectorCor.y < elementSize.height)
            {
                vectorCor.x = -elementSize.width + 1;
                while (vectorCor.x <= 0)
                {
                    CellHolder holder = cellHolder;
                    holder.rc += vectorCor;
                    if (this.getCell (holder.rc) != null)
                    {
                        if (remove)
                        {
                            elementByCellMap.Remove (holder);
                        }
                        else
                        {
                            elementByCellMap [holder] = element;
                        }
                    }
                    vectorCor.x += 1;
                }
                vectorCor.y += 1;
            }
        }
    }

    /// <summary>
    /// The getElement overloads return null when nothing is stored under the key.
    /// </summary>
    public IElement getElement (Token token)
    {
        IElement element = null;
        elementByTokenMap.TryGetValue (token, out element);
        return element;
    }

    public IElement getElement (CellHolder cellHolder)
    {
        IElement element = null;
        elementByCellMap.TryGetValue (cellHolder, out element);
        return element;
    }

    public IElement getElement (int row, int column, ElementLayer layer = ElementLayer.TOP)
    {
        return this.getElement (new CellHolder (row, column, layer));
    }

    public IElement getElement (CellRC rc, ElementLayer layer)
    {
        return this.getElement (new CellHolder (rc, layer));
    }

    /// <summary>
    /// Builds a snapshot from the active cells and from every element on any layer.
    /// </summary>
    public GridData toGridData ()
    {
        return new GridData (this.rowCount, this.columnCount, toElementData (), toCellData ());
    }

    private IEnumerable<CellData> toCellData ()
    {
        List<CellData> cellData = new List<CellData> ();
        forEachCell (cell => cellData.Add (cell.toCellData ()));
        return cellData;
    }

    private IEnumerable<ElementData> toElementData ()
    {
        return elementDataCollector.Collect ();
    }

    /// <summary>
    /// Moves an element only if the grid holds it, both origin and destination cells exist, and the
    /// destination holder is empty. The old footprint is cleared before the new one is written;
    /// otherwise it returns false and changes nothing.
    /// </summary>
    public bool moveElement (IElement element, CellHolder destination)
    {
        bool moved = false;
        if (this.ContainsElement (element))
        {
            var originCell = this.getCell (element.RC);
            var destinationCell = this.getCell (destination.rc);
            if (originCell != null && destinationCell != null)
            {
                var destinationElement = this.getElement (destination);
                if (destinationElement == null)
                {
                    this.clearCellHolder (element.Holder);
                    this.setElement (element, destination);
                    moved = true;
                }
            }
        }
        return moved;
    }

    /// <summary>
    /// Reads both holders first, then writes each element at the other's place. Neither old
    /// footprint is cleared beforehand, so the second placement overwrites any holder the two
    /// footprints share.
    /// </summary>
    public bool swapElement (IElement originElement, IElement destinationElement)
    {
        bool swapped = false;
        if (originElement != null && destinationElement != originElement)
        {
            CellHolder originCellHolder = originElement.Holder;
            CellHolder destinationCellHolder = destinationElement.Holder;
            this.setElement (originElement, destinationCellHolder);
            this.setElement (destinationElement, originCellHolder);
            swapped = true;
        }
        return swapped;
    }

    /// <summary>
    /// Only matchable elements go to the injected finder; anything else, null included, yields
    /// null.
    /// </summary>
    public ElementMatches Matches (IElement element, IElement swap = null)
    {
        return (element is IElementMatchable) ? this.elementMatchesFinder.Find (element, swap) : null;
    }

    public bool HasMatches (IElement element, IElement swap = null)
    {
        var matches = this.Matches (element, swap);
        return matches != null && matches.Success;
    }

    /// <summary>
    /// Scans the top layer column by column, row by row, and stops at the first element that
    /// already forms a match without any swap. Empty cells count as no match.
    /// </summary>
    public bool hasInstantMatches ()
    {
        bool hasInstantMatches = false;
        for (int column = 0; !hasInstantMatches && column < columnCount; column++)
        {
            for (int row = 0; !hasInstantMatches && row < rowCount; row++)
            {
                var element = this.getElement (row, column, ElementLayer.TOP);
                hasInstantMatches = HasMatches (element, null);
            }
        }
        return hasInstantMatches;
    }

    /// <summary>
    /// Checks the four neighbours in directionSet order and returns on the first movable neighbour
    /// that either makes a successful match when swapped or can be used by element as a booster.
    /// The booster case is reported as a two-element MATCH_BOOSTER result; null means no neighbour
    /// qualifies.
    /// </summary>
    private ElementMatches FindCandidateElementMatches (IElement element)
    {
        ElementMatches candidateMatch = null;
        if (element != null)
        {
            foreach (var direction in Grid.directionSet)
            {
                var matchingCandidate = this.getElement (element.RC + direction, ElementLayer.TOP);
                if (matchingCandidate is IElementMovable)
                {
                    var matches = this.Matches (element, matchingCandidate);
                    if (matches != null && matches.Success)
                    {
                        candidateMatch = matches;
                        break;
                    }
                    else if (element is IBoostable && (element as IBoostable).canActivate (matchingCandidate))
                    {
                        candidateMatch = new ElementMatches ()
                        {
                            element, matchingCandidate
                        };
                        candidateMatch.Shape = MatchShape.MATCH_BOOSTER;
                        break;
                    }
                }
            }
        }
        return candidateMatch;
    }

    /// <summary>
    /// Picks top elements at random, without repeats, until one yields a candidate move, so every
    /// movable element that is matchable or boostable is tried at most once. Returns an empty
    /// ElementMatches rather than null when none works, and leaves the shared scratch list empty.
    /// </summary>
    public ElementMatches randomCandidateMatches ()
    {
        ElementMatches randomCandidate = null;
        GetTopElements (e => e is IElementMovable &&
        (e is IElementMatchable || e is IBoostable), elementList);
        while (randomCandidate == null && elementList.Count() > 0)
        {
            var index = UnityEngine.Random.Range (0, elementList.Count());
            var element = elementList [index];
            elementList.RemoveAt (index);
            randomCandidate = this.FindCandidateElementMatches (element);
        }
        elementList.Clear ();
        return randomCandidate ?? new ElementMatches ();
    }

    public bool hasColumn (int column)
    {
        return column >= 0 && column < columnCount;
    }

    public bool hasRow (int row)
    {
        return row >= 0 && row < rowCount;
    }

    public bool hasCell (CellRC rc)
    {
        return this.hasCell (rc.row, rc.column);
    }

    public bool hasCell (int row, int column)
    {
        return this.hasRow (row) && this.hasColumn (column);
    }

    /// <summary>
    /// Returns the holder of the first existing cell from row 0 down in the column and caches it.
    /// An invalid column, or one with no cells, gives Undefined and is not cached, so it is
    /// searched again next time.
    /// </summary>
    public CellHolder GetColumnTopCell (int column)
    {
        CellHolder cell = CellHolder.Undefined;
        if (hasColumn (column))
        {
            if (topCellByColumn.ContainsKey (column))
            {
                cell = topCellByColumn [column];
            }
            else
            {
                for (int row = 0; this.hasRow (row); row++)
                {
                    var gridCell = this.getCell (row, column);
                    if (gridCell != null)
                    {
                        cell = new CellHolder (row, column, ElementLayer.TOP);
                        topCellByColumn.Add (column, cell);
                        break;
                    }
                }
            }
        }
        return cell;
    }

    /// <summary>
    /// Same as GetColumnTopCell, but searches upward from the last row.
    /// </summary>
    public CellHolder GetColumnBottomCell (int column)
    {
        CellHolder cell = CellHolder.Undefined;
        if (this.hasColumn (column))
        {
            if (bottomCellByColumn.ContainsKey (column))
            {
                cell = bottomCellByColumn [column];
            }
            else
            {
                for (int row = rowCount - 1; this.hasRow (row); row--)
                {
                    var gridCell = this.getCell (row, column);
                    if (gridCell != null)
                    {
                        cell = new CellHolder (row, column, ElementLayer.TOP);
                        bottomCellByColumn.Add (column, cell);
                        break;
                    }
                }
            }
        }
        return cell;
    }

    /// <summary>
    /// Replaceable means a plain ElementSimple with status NONE; null fails the type test.
    /// </summary>
    public bool AssertReplaceableElement (IElement element)
    {
        return element is ElementSimple && element.Status == ElementStatus.NONE;
    }

    public ElementList findTopElements (Predicate<IElement> predicate)
    {
        ElementList foundElements = new ElementList (9 * 9);
        this.forEachTop (element =>
        {
            if (predicate == null || predicate (element))
            {
                foundElements.Add (element);
            }
        });
        return foundElements;
    }

    /// <summary>
    /// Draws up to max elements matching predicate, at random and without repeats. If fewer match,
    /// all of them come back in random order, and a max of 0 or less returns an empty list.
    /// </summary>
    public ElementList findTopElements (int max, Predicate<IElement> predicate)
    {
        ElementList randomlyElements = new ElementList (9 * 9);
        ElementList allElements = findTopElements (predicate);
        while (allElements.Count > 0 && randomlyElements.Count < max)
        {
            var index = UnityEngine.Random.Range (0, allElements.Count);
            var element = allElements.ElementAt (index);
            if (element != null)
            {
                randomlyElements.Add (element);
                allElements.RemoveAt (index);
            }
        }
        allElements.Clear ();
        return randomlyElements;
    }

    public IElement FindNextReplaceableElement (CellRC rc)
    {
        return FindElementNextToCell (rc, AssertReplaceableElement);
    }

    /// <summary>
    /// match is called even for an empty neighbour, with a null element, so it has to handle null.
    /// The first neighbour in left, right, up, down order that passes wins.
    /// </summary>
    public IElement FindElementNextToCell (CellRC rc, Predicate<IElement> match)
    {
        IElement nextElement = null;
        foreach (var direction in Grid.directionSet)
        {
            var element = this.getElement (rc + direction, ElementLayer.TOP);
            if (match != null && match (element))
            {
                nextElement = element;
                break;
            }
        }
        return nextElement;
    }

    /// <summary>
    /// Visits the elements next to cell on the same layer as cell, skipping empty neighbours.
    /// </summary>
    public void AcceptNextToCell (ElementVisitorInterface visitor, CellHolder cell)
    {
        CellHolder cellHolder = cell;
        foreach (var direction in Grid.directionSet)
        {
            cellHolder.rc = cell.rc + direction;
            var element = this.getElement (cellHolder);
            if (element != null)
            {
                element.Accept (visitor);
            }
        }
    }

    public ElementList findReplaceableElements ()
    {
        return this.findTopElements (AssertReplaceableElement);
    }

    public ElementList findReplaceableElements (int max)
    {
        return this.findTopElements (max, AssertReplaceableElement);
    }

    /// <summary>
    /// Turns positions into the anchor holders of their top elements and keeps each element once. A
    /// multi-cell element covered by several positions is therefore hit once, and empty positions
    /// are dropped.
    /// </summary>
    private List<CellHolder> GetTopCellHolderList (CellRCList rcList)
    {
        var topCellHolderList = new List<CellHolder> ();
        if (rcList != null)
        {
            var elements = new List<IElement> ();
            foreach (var rc in rcList)
            {
                var element = this.getTopElement (rc);
                if (element != null && !elements.Contains (element)) //ignore repeated elements
                {
                    elements.Add (element);
                }
            }
            foreach (var element in elements)
            {
                topCellHolderList.Add (element.Holder);
            }
            elements.Clear ();
        }
        return topCellHolderList;
    }

    [Inject]
    public MechanicSpreadingGrass mechanicSpreadingGrass { get; set; }
    /// <summary>
    /// Tells the spreading grass mechanic about the hit before any element reacts, so it sees the
    /// full list of positions.
    /// </summary>
    private void OnCellsHitBegan (CellRCList rcList, object sender)
    {
        mechanicSpreadingGrass.AcceptHit (sender, rcList);
    }

    public void hitCellsRainbow (Token elementToken, CellRCList rcList)
    {
        viewInterface.ShootRainbow (elementToken, rcList);
    }

    /// <summary>
    /// Hits each distinct top element once, in the order its first position appears in rcList.
    /// </summary>
    public void hitCells (CellRCList rcList, object sender)
    {
        this.OnCellsHitBegan (rcList, sender);
        var cellHolderList = GetTopCellHolderList (rcList);
        foreach (var cellHolder in cellHolderList)
        {
            this.hitCellHolder (cellHolder, sender);
        }
        cellHolderList.Clear ();
    }

    /// <summary>
    /// Coroutine form that waits on yieldInstruction before every hit, the first included, so n
    /// elements take n waits.
    /// </summary>
    public System.Collections.IEnumerator hitCells (CellRCList rcList, object sender, YieldInstruction yieldInstruction)
    {
        this.OnCellsHitBegan (rcList, sender);
        var cellHolderList = GetTopCellHolderList (rcList);
        foreach (var cellHolder in cellHolderList)
        {
            yield return yieldInstruction;
            this.hitCellHolder (cellHolder, sender);
        }
        cellHolderList.Clear ();
    }

    public bool hitCellHolder (CellHolder cellHolder, object sender = null)
    {
        bool hit = false;
        var element = this.getElement (cellHolder);
        if (element != null)
        {
            hit = element.hit (sender);
        }
        return hit;
    }

    /// <summary>
    /// Idle only at zero, so each BeginActivity needs a matching EndActivity.
    /// </summary>
    public bool IsIdle ()
    {
        return activityReferenceCount == 0;
    }

    public void BeginActivity ()
    {
        activityReferenceCount++;
    }

    public void EndActivity ()
    {
        activityReferenceCount--;
    }

    /// <summary>
    /// Like Accept for elements, but limited to the top elements of active cells.
    /// </summary>
    public void TopElementsAccept (ElementVisitorInterface elementVisitor)
    {
        if (elementVisitor != null)
        {
            var cells = this.getActiveCells ();
            int length = cells.Count ();
            for (int i = 0; i < length; i++)
            {
                var cell = cells.ElementAt (i);
                if (cell != null)
                {
                    var element = this.getTopElement (cell);
                    if (element != null)
                    {
                        element.Accept (elementVisitor);
                    }
                }
            }
        }
    }

    public void Accept (CellVisitorInterface cellVisitor)
    {
        if (cellVisitor != null)
        {
            var cells = this.getActiveCells ();
            int length = cells.Count ();
            for (int i = 0; i < length; i++)
            {
                var cell = cells.ElementAt (i);
                if (cell != null)
                {
                    cell.Accept (cellVisitor);
                }
            }
        }
    }

    /// <summary>
    /// Covers every placed element on every layer, in token-map order.
    /// </summary>
    public void Accept (ElementVisitorInterface elementVisitor)
    {
        if (elementVisitor != null)
        {
            int length = elementByTokenMap.Count ();
            for (int i = 0; i < length; i++)
            {
                var element = elementByTokenMap.ElementAt (i).Value;
                if (element != null)
                {
                    element.Accept (elementVisitor);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the list is non-empty and every element in it has a defined holder; a
    /// null or empty list gives false.
    /// </summary>
    public bool ContainsAllElements (ElementList elementList)
    {
        bool contains = false;
        if (elementList != null)
        {
            foreach (var element in elementList)
            {
                contains = this.ContainsElement (element);
                if (!contains) break;
            }
        }
        return contains;
    }

    /// <summary>
    /// Membership is judged by the element's own holder, not by a map lookup.
    /// </summary>
    public bool ContainsElement (IElement element)
    {
        return element != null && element.Holder != CellHolder.Undefined;
    }

    /// <summary>
    /// A missing cell is not clearable; an empty cell is.
    /// </summary>
    public bool AssertClearableCell (Cell cell)
    {
        bool assert = false;
        if (cell != null)
        {
            var element = this.getTopElement (cell);
            assert = element == null || this.AssertClearableElement (element);
        }
        return assert;
    }

    /// <summary>
    /// Null and the listed blocker-like types are not clearable; every other type is.
    /// </summary>
    public bool AssertClearableElement (IElement element)
    {
        return element != null &&
        element.Type != ElementType.BLOCKER_STONE_HEAD &&
        element.Type != ElementType.BLOCKER_DJEMBE_DRUM &&
        element.Type != ElementType.CLAM &&
        element.Type != ElementType.ICE_GENERATOR &&
        element.Type != ElementType.CACTUS &&
        element.Type != ElementType.GEYSER;
    }

    /// <summary>
    /// Releases mechanics in key order and stops at the first release after which the grid is no
    /// longer idle, returning false. Mechanics after that one are not released in this call; true
    /// means all were released with the grid still idle.
    /// </summary>
    public bool ReleaseAllMechanics ()
    {
        bool allReleased = true;

        int count = mechanicList.Count;
        for (int index = 0; index < count; index++)
        {
            var mechanic = mechanicList.Values [index];
            if (mechanic != null)
            {
                mechanic.release ();
                if (!this.IsIdle ())
                {
                    allReleased = false;
                    break;
                }
            }
        }
        return allReleased;
    }

    /// <summary>
    /// Ignores null and any mechanic already in the list. SortedList.Add throws when a key is
    /// taken, so only one pirate and one cell-track mechanic can be added.
    /// </summary>
    public void AddMechanic (MechanicInterface mechanic)
    {
        if (mechanic != null && !mechanicList.ContainsValue (mechanic))
        {
            int key;
            if (mechanic is MechanicPirate)
            {
                key = PIRATE_MECHANIC_KEY;
            }
            else if (mechanic is MechanicCellTrack)
            {
                key = CELL_TRACK_MECHANIC_KEY;
            }
            else
            {
                key = nextMechanicListKey++;
            }
            mechanicList.Add (key, mechanic);
        }
    }

    /// <summary>
    /// Returns the first spawnable mechanic, in key order, whose element type matches, or null.
    /// </summary>
    public MechanicSpawnableInterface findSpawnableMechanic (ElementType expectedElementType)
    {
        MechanicSpawnableInterface foundMechanic = null;
        int count = mechanicList.Count;
        for (int index = 0; index < count; index++)
        {
            var mechanic = mechanicList.Values [index] as MechanicSpawnableInterface;
            if (mechanic != null && mechanic.ElementType == expectedElementType)
            {
                foundMechanic = mechanic;
                break;
            }
        }
        return foundMechanic;
    }

    /// <summary>
    /// Clears every spawnable mechanic in the ordered list, whether or not it is enabled for
    /// spawning.
    /// </summary>
    public void clearSpawnableMechanics ()
    {
        int count = mechanicList.Count;
        for (int index = 0; index < count; index++)
        {
            var mechanic = mechanicList.Values [index] as MechanicSpawnableInterface;
            if (mechanic != null)
            {
                mechanic.clear ();
            }
        }
    }

    /// <summary>
    /// Asks the enabled spawning mechanics that accept the border, in enabling order, and returns
    /// the first element one of them produces; null when none does.
    /// </summary>
    public IElement Spawn (SpawningBorder border, float chance, CellRC rc)
    {
        IElement element = null;
        if (spawningMechanics.Count () > 0)
        {
            foreach (var mechanic in spawningMechanics)
            {
                if (mechanic != null && mechanic.CanSpawn (border))
                {
                    element = mechanic.Spawn (rc, chance);
                    if (element != null)
                    {
                        break;
                    }
                }
            }
        }
        return element;
    }

    /// <summary>
    /// Enabling does not check for duplicates, so enabling twice adds the mechanic twice, and one
    /// disable removes only one entry.
    /// </summary>
    public void setMechanicEnabled (MechanicSpawnableInterface mechanic, bool enable = true)
    {
        if (mechanic != null)
        {
            if (enable)
            {
                spawningMechanics.Add (mechanic);
            }
            else
            {
                spawningMechanics.Remove (mechanic);
            }
        }
    }
}
