/*
 * Renders a match-style puzzle grid and turns model callbacks into animated views.
 * onGridInitialized builds numbered layer objects for cells, water and elements, and a token-keyed
 * map holds the live element views. Each Update polls the mouse: a press on an element starts a
 * touch, and moving onto a different element schedules a swap command one frame later.
 * SwapElements animates the swap and sets a state flag, and the next Update turns that flag into
 * onSwapFinish. Most other handlers (replace, transform, move, clear, spread, shuffle, spider,
 * rainbow) run DOTween sequences and sounds, and many end by reporting elementActionFinish or
 * elementReplacingFinish to modelInterface. Position conversions depend on gridMiddle, which is
 * only set in onGridInitialized.
 */
using System;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System.Collections;
using DowUtils;
using System.IO;
using System.Linq;

/// <summary>
/// Start reads this RectTransform's width to fit the grid inside its parent, so the component has
/// to be present.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public sealed class GridView : View
{
    /// <summary>
    /// CELLS is 0, WATERS is 1 and ELEMENTS is 2. An element layer's key is ELEMENTS plus its
    /// ElementLayer value. EnsureGridLayer also uses the key as the sibling index, so the key sets
    /// both lookup and draw order.
    /// </summary>
    public enum LayerOffset
    {
        //Grid and cells
        CELLS, WATERS,
        //Elements array
        ELEMENTS
    }
    /// <summary>
    /// Maps a layer key to the layer GameObject created by EnsureGridLayer; setLayer stores entries
    /// and getLayer reads them.
    /// </summary>
    private class LayerMap : Dictionary<int, GameObject>
    {
    }

    /// <summary>
    /// SwapElements' completion callback sets ELEMENT_SWAPPED, and checkStates consumes it on the
    /// following Update; NONE means nothing is pending.
    /// </summary>
    public enum GameStates {
        NONE,
        ELEMENT_SWAPPED,   
    }

    /// <summary>
    /// Filled by [Inject] after the object is constructed, so the constructor cannot use these; it
    /// only builds helpers that receive this view.
    /// </summary>
    [Inject] public ElementSwapCommand elementSwapCommand { get; set; }
    [Inject] public ModelInterface modelInterface { get; set; }
    [Inject] public ElementObjectPool elementPool { get; set; }
    [Inject] public ElementSpriteProvider elementSpriteProvider { get; set; }
    [Inject] public GridLayerPrefabProvider gridLayerPrefabProvider { get; set; }
    [Inject] public ElementTouchCommand elementTouchCommand { get; set; }
    [Inject] public CellPrefabProvider cellPrefabProvider { get; set; }
    [Inject] public ElementRouteMap elementRouteMap { get; set; }


    // SFX SOUNDS
    public AudioSource sfxSwipe;
    public AudioSource sfxNonSwipe;
    /// <summary>
    /// Indexed by matchSFXIndex. IncreaseMatchSFX raises the index once per onElementMoved call and
    /// stops at the last clip. onGridEnabled reads it to pick a praise banner and then resets it to
    /// 0.
    /// </summary>
    public AudioSource[] sfxMatches;
    public AudioSource sfxBombCreated;
    public AudioSource sfxStripeActivated;
    public AudioSource sfxBombActivated;
    public AudioSource sfxCool;
    public AudioSource sfxGoodMove;
    public AudioSource sfxAmazing;
    public AudioSource sfxExcellent;
    public AudioSource sfxAwesome;
    public AudioSource sfxYouWin;
    
    
    private LayerMap layerMap = new LayerMap();
    /// <summary>
    /// Token-to-view map compared with TokenComparer. setElement only adds non-null objects, and
    /// DeleteElement removes entries. findTouchElementView scans it for hits and GetElementView
    /// resolves tokens through it.
    /// </summary>
    private Dictionary<Token, GameObject> elementByTokenMap = new Dictionary<Token, GameObject>(new TokenComparer());
    private int rowCount;
    private int columnCount;
    private int matchSFXIndex = 0;
    private PlayerMovesView playerMovesView;
    
    // TOUCH STATES
    private bool gridIsEnabled = false;
    /// <summary>
    /// The element a touch began on; null means no touch is in progress. It is cleared after a swap
    /// is scheduled, after release over the same element, and in onGridEnabled.
    /// </summary>
    public ElementViewAbstract touchedElementView = null;

    //-------------GRID TUTORIAL STATES
    private ElementSwapHint elementSwapHint;
    private GridShuffleAnimation gridShuffleAnimation;
    //------------------------------------
    
    
    // TEXT STATES
    public GameObject gCool;
    public GameObject gGoodMove;
    public GameObject gAmazing;
    public GameObject gExcellent;
    public GameObject gAwesome;
    
    public GameObject gFiveMovesLeft;
    
    public GameObject gYouWin;
    
    private ElementPayoutPool elementPayoutPool;
    private Vector2 gridSize;
    /// <summary>
    /// Half a cell. convertToPosition adds it to move from a cell's corner to its centre.
    /// </summary>
    private Vector2 cellMiddle = ViewConstant.GRID_CELL_SIZE/2;
    private Vector2 gridMiddle;
    /// <summary>
    /// Hidden banners are parked at this far-off local position instead of being deactivated,
    /// except gFiveMovesLeft, which is also deactivated.
    /// </summary>
    private static Vector3 vTextPosOutsideScreen = new Vector3(0,2000, 0);
    /// <summary>
    /// Holds only the latest swap. SwapElements overwrites it and checkStates passes it to
    /// onSwapFinish.
    /// </summary>
    private ElementSwapData myElementSwapData;
    private GameStates gameStates = GameStates.NONE;
    private TouchPhase touchPhase = TouchPhase.Canceled;
    /// <summary>
    /// Guard flag that keeps UpdateOnTouch from running its body while it is already inside it.
    /// </summary>
    private bool isUpdatingOnTouch = false;
    /// <summary>
    /// Row/column of every non-DEFAULT cell, filled in onGridInitialized and searched by
    /// IsWaterCell. The 81 is only the initial capacity.
    /// </summary>
    List<CellRC> waterRCList = new List<CellRC>(81);
    /// <summary>
    /// Set by onGridShufflingFinished. runGridShuffling clears it when it starts and waits for it
    /// to become non-null again.
    /// </summary>
    private IEnumerable<ElementData> shuffledElements;

    /// <summary>
    /// Payout pool, swap hint and shuffle animation are plain objects built here; the latter two
    /// keep a reference back to this view.
    /// </summary>
    public GridView(){
        elementPayoutPool = new ElementPayoutPool();
        elementSwapHint = new ElementSwapHint(this);
        gridShuffleAnimation = new GridShuffleAnimation(this);
    }

    public ObjectiveAbstractView objectiveView {
        get;
        set;
    }

    /// <summary>
    /// Shrinks the grid to fit its parent but never enlarges it. For example, a parent 700 wide and
    /// a grid 790 wide give 700 / 800 = 0.875, so a current scale of 1 becomes 0.875. Because the
    /// scale is set from Vector3.one, all three axes become equal.
    /// </summary>
    protected override void Start() {
        RectTransform gridRect = GetComponent<RectTransform>();
        RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
        
        var maxWidthScale = parentRect.rect.width / (gridRect.rect.width + 10);  // 10 is leftPadding + rightPadding of GridView's HLG.
        transform.localScale = Vector3.one * Mathf.Min(maxWidthScale, transform.localScale.x);
        // Shared static value that other element and payout views read to size their images and
        // text.
        ViewConstant.GRID_SCALE = transform.localScale.x;   // This scale will be use to adjust image and text size for element and payout element.
        
        base.Start();
        // The payout pool is initialised with this transform only after base.Start has run.
        elementPayoutPool.init(transform);
        // Looked up once here; onStarFlyingStarted forwards through it.
        playerMovesView = FindObjectOfType<PlayerMovesView>();
    }

    /// <summary>
    /// Stops any running swap hint so it does not keep animating while the view is disabled.
    /// </summary>
    protected override void OnDisable() {
        elementSwapHint.Stop();
        base.OnDisable();
    }

    #region top-model-layer
    
    private void setLayer(GameObject gameObject, int layer) {
        layerMap[layer] = gameObject;
    }
    
    /// <summary>
    /// Returns null until EnsureGridLayer has created that element layer. For example, ElementLayer
    /// value 0 maps to key 2.
    /// </summary>
    private GameObject getElementLayer(ElementLayer elementLayer) {
        return getLayer((int)LayerOffset.ELEMENTS + (int)elementLayer); 
    }
    
    private GameObject getLayer(int layer) {
        GameObject layerGameObject = null;
        if (layerMap.ContainsKey(layer)) {
            layerGameObject = layerMap[layer];
        }

        return layerGameObject;
    }
    
    /// <summary>
    /// A null object is ignored, and an existing entry for the same token is replaced.
    /// </summary>
    internal void setElement(GameObject gameObject, Token elementToken) {
        if (gameObject != null) {
            elementByTokenMap[elementToken] = gameObject;
        }
    }
    
    /// <summary>
    /// Returns null for an unknown token, because TryGetValue leaves the out value at its default.
    /// </summary>
    public GameObject getElement(Token elementToken) {
        GameObject gameObject = null;
        elementByTokenMap.TryGetValue(elementToken, out gameObject); 
        return gameObject;
    }

    /// <summary>
    /// Return the position if element is exist.
    ///     If element isn't exist, return null instead
    /// </summary>
    /// <param name="elementToken"></param>
    /// <returns></returns>
    public Vector3? GetElementPosition(Token elementToken) {
        // The position is world space, taken from the view's transform.
        Vector3? position = null;
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null) {
            position = elementView.transform.position;
        }
        return position;
    }
    
    /// <summary>
    /// An invalid token returns null without a lookup. A mapped object that has no
    /// ElementViewAbstract also yields null.
    /// </summary>
    public ElementViewAbstract GetElementView(Token elementToken) {
        ElementViewAbstract elementView = null;
        if (elementToken.isValid()) {
            GameObject elementGameObject = getElement(elementToken);
            if (elementGameObject != null) {
                elementView = elementGameObject.GetComponent<ElementViewAbstract>();
            }
        }
        return elementView;
    }
    
    /// <summary>
    /// The map entry goes right away, so lookups miss the element at once. Pooling happens in the
    /// completion callback of a zero-length scale tween, and Destroy is used only when the pool
    /// refuses the instance.
    /// </summary>
    public void DeleteElement(ElementViewAbstract elementView) {
        if (elementView != null && elementView.gameObject != null) {
            elementByTokenMap.Remove(elementView.Token);
            elementView.transform.DOScale(Vector3.zero,0f).OnComplete(delegate {
                elementView.transform.SetAsLastSibling();
                if (!elementPool.returnInstance(elementView)) {
                    Destroy(elementView.gameObject);
                }
            });
        }
    }

    /// <summary>
    /// An unknown token resolves to a null view, which the view overload ignores.
    /// </summary>
    public void DeleteElement(Token elementToken) {
        DeleteElement(GetElementView(elementToken));
    }

    // untuk convert posisi gameobject dari parent container-nya menjadi posisi dari parent-nya parent-nya
    public Vector3 convertToPosition(CellHolder cellHolder) {
        return convertToPosition(cellHolder.rc);
    }

    /// <summary>
    /// Returns the world-space centre of a cell, or of a block of cells. Rows grow downward because
    /// y is subtracted. With a 100x100 cell and a 9x9 grid, gridMiddle is (450,450), and rc (0,0)
    /// gives local (-400,400), the top-left centre. For a 2x2 size, rc (0,1) gives x (1-0.5)*100 =
    /// 50 and local (-350,350), halfway between rc and the cells to its left and below.
    /// </summary>
    public Vector3 convertToPosition(CellRC rc, ElementSize? rectSize = null) {   //untuk element dan cell aja
        ElementSize elementSize = rectSize != null ? rectSize.Value : ElementSize.One;
        
        var convertedPos = new Vector2(
                                    (rc.column - (elementSize.width - 1) / 2f) * ViewConstant.GRID_CELL_SIZE.x,
                                    (rc.row + (elementSize.height - 1) / 2f) * ViewConstant.GRID_CELL_SIZE.y
                                        );

        // This formula uses gridMiddle, so it gives sensible results only after onGridInitialized
        // has set it.
        var localPos = new Vector3(-gridMiddle.x + convertedPos.x + cellMiddle.x, gridMiddle.y - convertedPos.y - cellMiddle.y, 0);

        return transform.TransformPoint(localPos);
    }

    /// <summary>
    /// Expresses a cell position in the TOP element layer's space, or returns Vector3.zero if that
    /// layer does not exist yet.
    /// </summary>
    public Vector3 convertToLocalPosition(CellRC rc) {
        var worldPos = convertToPosition(rc);
        GameObject elementTopLayer = getElementLayer(ElementLayer.TOP);
        return elementTopLayer != null ? elementTopLayer.transform.InverseTransformPoint(worldPos) : Vector3.zero;
    }
    
    /// <summary>
    /// Inverse of convertToPosition, except that it does not subtract cellMiddle. The result is
    /// therefore fractional row and column values: the top-left cell centre in the 9x9 example
    /// gives (0.5,0.5). Whatever z the caller passes is dropped by the Vector2 parameter.
    /// </summary>
    public CellRC ConvertToCell(Vector2 position) {   //untuk element dan cell aja
        var localPos = transform.InverseTransformPoint(position);
        var convertedPos = new Vector2(gridMiddle.x + localPos.x, gridMiddle.y - localPos.y);
        return new CellRC(convertedPos.y / ViewConstant.GRID_CELL_SIZE.y, convertedPos.x / ViewConstant.GRID_CELL_SIZE.x);
    }
    
    /// <summary>
    /// Loads the prefab from Resources on each call and parents the effect to the TOP element
    /// layer, so that layer must already exist.
    /// </summary>
    public void StripeEffect(CellRC rc, ElementColor elementColor, float rotationDegree) {

        GameObject stripeEffectPrefab = Resources.Load<GameObject> (Path.Combine ("prefab", "stripe-effect"));

        // The effect is instantiated under the layer and then placed in world space at the cell
        // centre with z set to 0.
        GameObject stripeGameObject =  Instantiate (stripeEffectPrefab, getElementLayer(ElementLayer.TOP).transform);

        Vector2 pos = convertToPosition(rc);
        stripeGameObject.transform.position = new Vector3(pos.x, pos.y);

        stripeGameObject.GetComponent<StripeEffect>().SetColor(elementColor);

        // The rotation is applied locally after positioning and sets the stripe's direction.
        stripeGameObject.transform.localRotation = Quaternion.Euler(0, 0, rotationDegree);
    }

    /// <summary>
    /// Same placement as StripeEffect, with the bomb-destroy prefab and no colour or rotation
    /// applied.
    /// </summary>
    public void SquareBombEffect(CellRC rc, ElementColor elementColor) {
        
        GameObject bombEffectPrefab = Resources.Load<GameObject> (Path.Combine ("prefab", "bomb-destroy"));
        
        GameObject bombGameObject =  Instantiate (bombEffectPrefab, getElementLayer(ElementLayer.TOP).transform);
        
        Vector2 pos = convertToPosition(rc);
        bombGameObject.transform.position = new Vector3(pos.x, pos.y);
    }

    /// <summary>
    /// Same as SquareBombEffect but with the bold prefab.
    /// </summary>
    public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor) {
        
        GameObject bombEffectPrefab = Resources.Load<GameObject> (Path.Combine ("prefab", "bomb-bold-destroy"));
        
        GameObject bombGameObject =  Instantiate (bombEffectPrefab, getElementLayer(ElementLayer.TOP).transform);
        
        Vector2 pos = convertToPosition(rc);
        bombGameObject.transform.position = new Vector3(pos.x, pos.y);
    }

    #endregion

    #region top-sfx-view
    /// <summary>
    /// Linear scan that returns the first view whose TakeTouch accepts the point, or null if none
    /// does. When views overlap, the winner depends on the dictionary's enumeration order.
    /// </summary>
    internal ElementViewAbstract findTouchElementView(Vector3 touchPosition) {
        ElementViewAbstract elementView = null;

        var count = elementByTokenMap.Count();
        for(int i = 0; i < count; i++) {
            var pair = elementByTokenMap.ElementAt(i);

            GameObject elementGameObject = pair.Value;
            if(elementGameObject != null) {
                var ev = elementGameObject.GetComponent<ElementViewAbstract>();
                if(ev != null && ev.TakeTouch(touchPosition)) {
                    elementView = ev;
                    break;
                }
            }
        }
        
        return elementView;
    }
    #endregion

    #region sfx-method
    
    /// <summary>
    /// Every sound in this view checks the global AudioSFX.muted flag before playing.
    /// </summary>
    public void PlaySFX(AudioSource audioSource) {
        if (!AudioSFX.muted) {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Restarts the current match clip only if it is idle or has already played past 0.1 s. Many
    /// clears in the same instant then trigger it once rather than restarting it every call.
    /// </summary>
    public void PlayMatchSFX() {
        if (!AudioSFX.muted) {
            var sfx = sfxMatches[matchSFXIndex];
            if (!sfx.isPlaying || sfx.time > 0.1f) {
                sfx.Play();
            }
        }
    }

    /// <summary>
    /// With 10 clips the index stops at 9, so the last clip repeats for long cascades.
    /// </summary>
    public void IncreaseMatchSFX() {
        if (matchSFXIndex < this.sfxMatches.Length - 1) {
            matchSFXIndex++;
        }
    }
    public void ResetMatchSFX() {
        matchSFXIndex = 0;
    }

    #endregion

    /// <summary>
    /// Touch handling runs before the state check, so a swap whose tween finished since the last
    /// frame is reported after this frame's input.
    /// </summary>
    private void Update() {
        UpdateOnTouch();
        checkStates();
    }
    
    /// <summary>
    /// The state is reset before onSwapFinish runs, so a new swap started from that call can set
    /// ELEMENT_SWAPPED again without being overwritten.
    /// </summary>
    private void checkStates() {
        switch(gameStates)
        {
        case GameStates.ELEMENT_SWAPPED:
            gameStates = GameStates.NONE;
            elementSwapCommand.onSwapFinish(myElementSwapData);
            break;
        }
    }
    
    #region update-on-touch

    /// <summary>
    /// Runs only while the grid is enabled. After a press lands on an element, it keeps polling
    /// every frame even without a new button-down, until the pointer either reaches another element
    /// or is released over the same one. Only hits on elements reach the inner branches; a pointer
    /// over empty background does nothing that frame.
    /// </summary>
    private void UpdateOnTouch() {
        
        if(!isUpdatingOnTouch && gridIsEnabled) {
            isUpdatingOnTouch = true;

            // find tellement (touchedElementView) only on Down
            if (touchedElementView != null || Input.GetMouseButtonDown(0)) {  
                //to make sure no click on top ui like - spin card / settings
                if (!Utils.IsPointerOverShroud()) {

                    // Converts the mouse from screen space to world space with the main camera,
                    // the same space TakeTouch and ConvertToCell receive.
                    var touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    var tempTouchedElementView = findTouchElementView(touchPosition);
                    // background not touched
                    if (tempTouchedElementView != null) {

                        // First hit of a new touch: the element is remembered and BeginTouch
                        // receives the token plus the cell under the pointer.
                        if (touchedElementView == null) {
                            touchPhase = TouchPhase.Began;
                            touchedElementView = tempTouchedElementView;
                            // dispatch down event
                            elementTouchCommand.BeginTouch(touchedElementView.Token, ConvertToCell(touchPosition));
                        }
                        // end the last touch with swapping.
                        else {
                            // Any running touch tween on the held element is stopped before
                            // deciding between swap and release.
                            touchedElementView.KillTouchTween();
                            // Check if move to another element only, not element itself.
                            if(!touchedElementView.Token.Equals(tempTouchedElementView.Token)) {
                                // The phase passes through Moved and is back to Canceled within
                                // the same frame. The swap itself runs later in the coroutine,
                                // using the data captured here.
                                touchPhase = TouchPhase.Moved;
                                ElementSwapData elementSwapData = new ElementSwapData(touchedElementView.Token, tempTouchedElementView.Token);
                                
                                // Delay by a frame to make sure ElementTouchCommand happen with proper value.
                                StartCoroutine(callElementSwapCommand(elementSwapCommand, elementSwapData));

                                touchedElementView = null;
                                touchPhase = TouchPhase.Canceled;
                            }
                            // Check if touch same element, dispatch up event.
                            else if (!Input.GetMouseButton (0)) {
                                // The pointer is still over the element it started on and the
                                // button is no longer held, so the touch ends with EndTouch and a
                                // touch animation.
                                touchPhase = TouchPhase.Ended;
                                elementTouchCommand.EndTouch (touchedElementView.Token);
                                if (touchedElementView != null && touchPhase == TouchPhase.Ended) {
                                    touchedElementView.PlayTouch ();
                                    touchedElementView = null;
                                    touchPhase = TouchPhase.Canceled;
                                }
                            }
                        }
                    }
                }
            }
            isUpdatingOnTouch = false;
        }
    }

    /// <summary>
    /// Waits one frame, then executes the swap. A null command counts as refused, and the sound
    /// tells the player which outcome occurred.
    /// </summary>
    IEnumerator callElementSwapCommand(ElementSwapCommand swapCommand, ElementSwapData data) {
        yield return null;
        // A true result from Execute plays the swipe sound, and false plays the non-swipe sound.
        bool swapped = swapCommand != null ? swapCommand.Execute(data) : false;
        if (swapped)
        {
            PlaySFX(sfxSwipe);
        }
        else
        {
            PlaySFX(sfxNonSwipe);
        }
    }

    #endregion

    /// <summary>
    /// The source view is deleted before the destination is created, so the token map never holds
    /// both at once.
    /// </summary>
    private void replaceGridElementView(ElementReplaceData elementReplaceData) {
        DeleteElement(elementReplaceData.source);
        CreateElement(elementReplaceData.destination);
    }

    // water track
    public bool IsWaterCell(CellRC rc) {
        // Linear search through the list built in onGridInitialized.
        return waterRCList.Contains(rc);
    }

    /// <summary>
    /// An Undefined rc means the element is not on the grid (NOWHERE); otherwise water cells give
    /// WATER and all other cells give GROUND.
    /// </summary>
    public ElementPhysicalLocation GetLocation(CellHolder holder) {
        return holder.rc == CellRC.Undefined ? ElementPhysicalLocation.NOWHERE : 
                                                        IsWaterCell(holder.rc) ? ElementPhysicalLocation.WATER :
                                                            ElementPhysicalLocation.GROUND;
    }

    #region model-interface
    /// <summary>
    /// Must run before any position conversion, because it sets gridSize and gridMiddle. For
    /// example, 9 columns and 8 rows give gridSize (9·cellX, 8·cellY) and gridMiddle half of that.
    /// </summary>
    public void onGridInitialized(GridData data)
    {
        this.rowCount = data.rowCount;
        this.columnCount = data.columnCount;
        
        // Grid size is a whole number of cells; the element layers later rely on the same cell
        // size.
        this.gridSize = new Vector2(ViewConstant.GRID_CELL_SIZE.x*columnCount,ViewConstant.GRID_CELL_SIZE.y*rowCount);
        this.gridMiddle = gridSize / 2;
        
        // The literals 0 and 1 are the CELLS and WATERS keys, so these layers take sibling indexes
        // 0 and 1, below every element layer.
        GameObject cellLayer = EnsureGridLayer(0);
        GameObject waterLayer = EnsureGridLayer(1);

        // Four containers under the water layer, created in this order so their sibling order is
        // top-border, base, top-side-border, stream. Water cell views put their parts into them.
        GameObject top_border = new GameObject("top-border");
        top_border.transform.parent = waterLayer.transform;
        top_border.transform.localScale = Vector3.one;
        
        GameObject terrain_base = new GameObject("base");
        terrain_base.transform.parent = waterLayer.transform;
        terrain_base.transform.localScale = Vector3.one;
        
        GameObject terrain_top_side_border = new GameObject("top-side-border");
        terrain_top_side_border.transform.parent = waterLayer.transform;
        terrain_top_side_border.transform.localScale = Vector3.one;
        
        GameObject terrain_stream = new GameObject("stream");
        terrain_stream.transform.parent = waterLayer.transform;
        terrain_stream.transform.localScale = Vector3.one;

        if (data.cells.Count > 0)
        {
            // Any KAKAPO element turns on arrows above the top-most cells; a null element list
            // leaves this false.
            bool hasKakapo = false;
            for (int i = 0; data.elements != null && i < data.elements.Count; i++)
            {
                if (data.elements[i].type == ElementType.KAKAPO)
                {
                    hasKakapo = true;
                }
            }
               
            // The first pass records every water cell before any cell is built, so IsWaterCell
            // already answers for the whole grid while cell views initialise in the second pass.
            for (int i = 0; i < data.cells.Count; i++) 
            {
                CellData cellData = data.cells [i];
                if (cellData.type != CellType.DEFAULT)
                {
                    waterRCList.Add(cellData.rc);
                    
                }
            }
               
            // DEFAULT cells go to the cell layer, and every other type is built as a water track
            // with its extra parents.
            for (int i = 0; i < data.cells.Count; i++) 
            {
                CellData cellData = data.cells [i];
                if (cellData.type == CellType.DEFAULT) // Air cell
                {
                    createCell (cellData, cellLayer.transform);
                }
                else // Water cell
                {
                    createWaterCell (cellData, terrain_base.transform, terrain_stream.transform, top_border.transform,
                        terrain_top_side_border.transform);
                }
                // One arrow per top-most cell. It is placed at the cell centre in world space,
                // then raised by 0.65 of a cell in local space.
                if (hasKakapo && data.IsTheTopMostCell(cellData.rc))
                {
                    GameObject prefabArrow = Resources.Load<GameObject> (Path.Combine ("prefab", "kakapo-arrow"));
                    GameObject arrowSign =  Instantiate (prefabArrow, cellLayer.transform);
                    arrowSign.transform.position = (convertToPosition (cellData.rc));
                    arrowSign.transform.localPosition += new Vector3(0, ViewConstant.GRID_CELL_SIZE.y * 0.65f);
                }
            }
        }
        
        // Elements are built only after all cells; a null elements list is treated as empty, and
        // UpdateLocation runs on each new view.
        foreach (var elementData in data.elements ?? Enumerable.Empty<ElementData>()) {
            ElementViewAbstract elementView = CreateElement(elementData);
            if (elementView != null) {
                elementView.UpdateLocation();
            }
        }
    }

    /// <summary>
    /// Returns null if there is no parent or no prefab is registered for the cell type; otherwise
    /// it initialises the CellViewAbstract with this grid.
    /// </summary>
    public GameObject createCell(CellData cellData, Transform parent)
    {
        GameObject gameObject = null;
        if (parent != null)
        {
            GameObject cellPrefab = null;
            // fetch leaves cellPrefab null when it finds nothing, which the next check handles.
            cellPrefabProvider.fetch(cellData.type, out cellPrefab);
            if (cellPrefab != null)
            {
                gameObject = MonoBehaviour.Instantiate(cellPrefab, parent);
                if (gameObject != null)
                {
                    CellViewAbstract cellView = gameObject.GetComponent<CellViewAbstract> ();
                    if (cellView != null)
                    {
                        cellView.init(cellData, this);
                    }
                }
            }
        }
        return gameObject;
    }
    
    /// <summary>
    /// Same lookup as createCell, but initialises a CellTrackView and gives it the stream and
    /// border containers in addition to its parent.
    /// </summary>
    public GameObject createWaterCell(CellData cellData, Transform parent, Transform streamParent, 
        Transform topBorderParent, Transform topSideBorderParent)
    {
        GameObject gameObject = null;
        if (parent != null)
        {
            GameObject cellPrefab = null;
            cellPrefabProvider.fetch(cellData.type, out cellPrefab);
            if (cellPrefab != null)
            {
                gameObject = MonoBehaviour.Instantiate(cellPrefab, parent);
                if (gameObject != null)
                {
                    CellTrackView cellView = gameObject.GetComponent<CellTrackView>();
                    if (cellView != null)
                    {
                        cellView.init(cellData, this, streamParent, topBorderParent, topSideBorderParent);
                    }
                }
            }
        }
        return gameObject;
    }

    /// <summary>
    /// Creates the view at its holder's position, on its own layer.
    /// </summary>
    public void onElementCreatingStart(ElementData elementData)
    {
        CreateElement(elementData);
    }

    /// <summary>
    /// Pearl replacement has no shrink step. The swap of views happens immediately, then the new
    /// view punches for 0.05 s and onComplete runs. If the source view is missing or
    /// onReplacingComplete is null, nothing runs, including onComplete.
    /// </summary>
    private void PlayPearlReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete) {
        GameObject soureGameObject = getElement(replaceData.source);
        // Both the source check and the callback check gate the whole animation, including the
        // completion report.
        if (soureGameObject != null && soureGameObject.transform != null && onReplacingComplete != null) {
            onReplacingComplete();
            
            GameObject destinationGameObject = getElement(replaceData.destination.token);
            if (destinationGameObject != null && destinationGameObject.transform != null) {
                destinationGameObject.transform.DOPunchScale(ViewConstant.ELEMENT_SCALE_PUNCH, .05f).SetAutoKill().OnComplete(onComplete).Play();
            }
        }
    }

    /// <summary>
    /// The source shrinks to zero over 0.05 s. Its completion callback swaps the views and punches
    /// the destination, and the punch's completion runs onComplete.
    /// </summary>
    private void PlayElementReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete) {
        GameObject sourceGameObject = getElement(replaceData.source);
        if (sourceGameObject != null && sourceGameObject.transform != null) {
            // Without onReplacingComplete the source still shrinks, but no replacement or
            // onComplete happens.
            var sourceTweener = sourceGameObject.transform.DOScale(Vector3.zero, .05f);
            if(onReplacingComplete != null) {
                // The destination is looked up only after onReplacingComplete, because that
                // callback is what creates it.
                sourceTweener.OnComplete(delegate {
                    onReplacingComplete();
            
                    GameObject destinationGameObject = getElement(replaceData.destination.token);
                    if (destinationGameObject != null && destinationGameObject.transform != null) {
                        destinationGameObject.transform.DOPunchScale(ViewConstant.ELEMENT_SCALE_PUNCH, .05f).SetAutoKill().OnComplete(onComplete).Play();
                    }
                });
            }
            sourceTweener.SetAutoKill().Play();
        }
    }

    /// <summary>
    /// Both paths call replaceGridElementView midway and report elementReplacingFinish only after
    /// the destination's punch completes.
    /// </summary>
    public void onElementReplacing(ElementReplaceData replaceData) {
        if (replaceData.destination.type == ElementType.CLAM_PEARL)
        {
            PlayPearlReplaceAnimation(replaceData,
                delegate
                {
                    replaceGridElementView(replaceData);
                },
                delegate
                {
                    modelInterface.elementReplacingFinish(replaceData);
                });
        }
        else
        {
            PlayElementReplaceAnimation(replaceData,
                delegate
                {
                    replaceGridElementView(replaceData);
                },
                delegate
                {
                    modelInterface.elementReplacingFinish(replaceData);
                });
            // Any of the five booster types as the destination plays the bomb-created sound;
            // pearls never reach this check.
            if (replaceData.destination.type == ElementType.BOOSTER_STRIPE_HORIZONTAL
                || replaceData.destination.type == ElementType.BOOSTER_STRIPE_VERTICAL
                || replaceData.destination.type == ElementType.BOOSTER_DIAGONALS
                || replaceData.destination.type == ElementType.BOOSTER_SQUARE
                || replaceData.destination.type == ElementType.BOOSTER_SUPER_COLOR
            )
                PlaySFX(sfxBombCreated);
        }
    }

    /// <summary>
    /// Every origin view flies to the destination's centre in parallel over 0.05 s. Each is then
    /// removed or deleted, and the destination view is created, punched and reported as finished.
    /// </summary>
    public void OnElementsTransforming(IEnumerable<Token> originElementGroup, ElementData destinationElement) {
        Sequence fragmentationSequence = DOTween.Sequence();
        Vector3 destinationPos = convertToPosition(destinationElement.Holder);
        
        var originViewList = new List<ElementViewAbstract>();
        foreach (var originElementToken in originElementGroup) {
            var originView = GetElementView(originElementToken);
            if (originView != null && originView.transform != null) {
                // Join adds the moves as parallel tweens. Tokens with no view are skipped and
                // never reported here.
                fragmentationSequence.Join(originView.transform.DOMove(destinationPos, .05f));
                originViewList.Add(originView);
            }
        }
        // Views whose Remove returns false are deleted and reported through CompleteElementRemove;
        // views that return true are left for Remove to finish.
        fragmentationSequence.OnComplete(delegate {
            // remove all origin part, then create instance of spawn part.
            foreach (var originView in originViewList) {
                if (!originView.Remove()) {
                    CompleteElementRemove(originView);
                }
            }

            // start creating spawnElementView.
            ElementViewAbstract spawn = CreateElement(destinationElement);
            // UpdateLocation and the finish report wait until the punch ends, so the model hears
            // about the spawn only after it is settled.
            if (spawn != null && spawn.transform != null) {
                spawn.transform.DOPunchScale(ViewConstant.ELEMENT_SCALE_PUNCH, .05f).OnComplete((delegate {
                    spawn.UpdateLocation();

                    modelInterface.elementActionFinish(spawn.Token);
                })).Play();
            }
        }).Play();

        if (destinationElement.type == ElementType.BOOSTER_STRIPE_HORIZONTAL
            || destinationElement.type == ElementType.BOOSTER_STRIPE_VERTICAL
            || destinationElement.type == ElementType.BOOSTER_DIAGONALS 
            || destinationElement.type == ElementType.BOOSTER_SQUARE
            || destinationElement.type == ElementType.BOOSTER_SUPER_COLOR
        )
            PlaySFX(sfxBombCreated);
    }

    /// <summary>
    /// The token is read after DeleteElement, which is still valid because DeleteElement only
    /// unmaps the view and pools it later in a tween callback.
    /// </summary>
    public void CompleteElementRemove(ElementViewAbstract elementView) {
        if (elementView != null) {
            DeleteElement(elementView);
            // Reports completion for this token to the model.
            modelInterface.elementActionFinish(elementView.Token);
        }
    }

    /// <summary>
    /// call 'actionCompleted' callback if start flying.
    /// </summary>
    /// <param name="elementToken"></param>
    public void FlyAwayElement(Token elementToken) {
        // Unknown tokens do nothing and play no sound.
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null) {
            elementView.startFlyingAway();
            PlayMatchSFX();
        }
    }

    /// <summary>
    /// call 'actionCompleted' callback if start death state.
    /// </summary>
    /// <param name="elementToken"></param>
    public void ClearElement(Token elementToken, GoalData? goalData = null) {
        // Tries three outcomes in order: the objective view takes the element, then the element's
        // own Remove, then the destroy animation with a type-specific sound. Either of the first
        // two still plays the match sound.
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null) {
            bool alreadyTake = false;
            // objectiveView must be set whenever goalData is passed.
            if (goalData.HasValue) {
                alreadyTake = objectiveView.ThrowElementIntoGoal(elementView, goalData.Value);
            }

            if (!alreadyTake) {
                alreadyTake = elementView.Remove();
            }

            // Neither goal nor Remove handled the element: a square booster plays the bomb sound,
            // the other boosters the stripe sound, and anything else the match sound.
            if (!alreadyTake) {
                elementView.startDestroying();
                
                if (elementView.ElementType == ElementType.BOOSTER_SQUARE)
                    PlaySFX(sfxBombActivated);
                else if (elementView.ElementType == ElementType.BOOSTER_STRIPE_HORIZONTAL
                    || elementView.ElementType == ElementType.BOOSTER_STRIPE_VERTICAL
                    || elementView.ElementType == ElementType.BOOSTER_DIAGONALS
                    || elementView.ElementType == ElementType.BOOSTER_SUPER_COLOR
                )
                    PlaySFX(sfxStripeActivated);
                else
                    PlayMatchSFX();
            }
            else {
                PlayMatchSFX();
            }
        }
        else {
            DeleteElement(elementToken);
        }
    }

    /// <summary>
    /// call 'actionCompleted' callback after wait to show something.
    /// </summary>
    /// <param name="elementToken"></param>
    public void OnElementSelectedSpecial(Token elementToken) {
        // Views that are missing or already lack a transform are skipped.
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null && elementView.transform != null) {
            elementView.OnSelectedSpecial();
        }
    }
    
    /// <summary>
    /// Animates two elements trading places. It only acts when both views exist, and it stores the
    /// swap data so checkStates can report it after the animation.
    /// </summary>
    public void SwapElements(ElementSwapData elementSwapData) {
        ElementViewAbstract e1 = GetElementView(elementSwapData.origin);
        ElementViewAbstract e2 = GetElementView(elementSwapData.destination);
        if (e1 != null && e1.transform != null && e2 != null && e2.transform != null) {
            myElementSwapData = elementSwapData;

            // Both elements are marked AIR for the duration of the swap.
            e1.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
            e2.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
            
            // These sibling indexes are read from each element's own parent; the origin is placed
            // after the destination.
            var t1Index = e1.transform.GetSiblingIndex();
            var t2Index = e2.transform.GetSiblingIndex();

            // With t1 < t2, moving e2 to t1 pushes e1 to t1+1, and then e1 moves to t2, so e1 ends
            // after e2. If e1 is already later, nothing changes. Either way the origin draws above
            // the destination.
            if (t1Index <= t2Index) {
                e2.transform.SetSiblingIndex(t1Index);
                e1.transform.SetSiblingIndex(t2Index);
            }

            // The value called speed is used as a duration that grows with distance; a 1.5-unit
            // gap gives 0.15 s.
            var distance = Vector3.Distance(e1.transform.position, e2.transform.position);
            var speed = 0.1f * distance;

            // Both moves are built from the positions at this moment, and they run together
            // because the second is joined.
            Sequence swapSequence = DOTween.Sequence();

            swapSequence
                .Append(e1.transform.DOMove(e2.transform.position, speed))
                .Join(e2.transform.DOMove(e1.transform.position, speed))
                .AppendCallback(delegate {
                    // Each element takes the other's holder only after the move finishes, so
                    // holders and positions agree.
                    CellHolder holder1 = e1.Holder;
                    CellHolder holder2 = e2.Holder;

                    e1.UpdateLocation(holder2);
                    e2.UpdateLocation(holder1);

                    // Picked up by the next Update's checkStates, which calls onSwapFinish with
                    // myElementSwapData.
                    gameStates = GameStates.ELEMENT_SWAPPED;
                })
                .SetAutoKill().Play();
        }
    }

    /// <summary>
    /// call modelInterface.elementActionFinish for both elements after a short nudge.
    /// </summary>
    /// <param name="swapData"></param>
    public void OnElementSwapRefused(ElementSwapData swapData) {
        // Shakes the two elements toward each other and back, then reports both tokens finished.
        // Nothing happens if either view is missing.
        ElementViewAbstract e1 = GetElementView(swapData.origin);
        ElementViewAbstract e2 = GetElementView(swapData.destination);
        if (e1 != null && e1.transform != null && e2 != null && e2.transform != null) {
            // Animate
            var movingDir = e2.transform.position - e1.transform.position;
            // The nudge always has length 7 in the swap direction, whatever the distance: 700 /
            // (100·|d|) times d has magnitude 7. The destination gets the opposite nudge.
            var offsetNudgePos = 700f / (100 * movingDir.magnitude) * movingDir;

            Sequence denySequence = DOTween.Sequence();

            denySequence
                .Append(e1.transform.DOPunchPosition(offsetNudgePos, 0.2f))
                .Join(e2.transform.DOPunchPosition(-1 * offsetNudgePos, 0.2f))
                .OnComplete(delegate {
                e1.UpdateLocation();
                e2.UpdateLocation();

                // Do not modify
                modelInterface.elementActionFinish(new Token[] {
                    swapData.origin,
                    swapData.destination
                });
            }).SetAutoKill().Play();
        }
    }

    /// <summary>
    /// Views that are missing or lack a transform are skipped.
    /// </summary>
    public void OnElementSwapRefusedSpecial(Token elementToken) {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null && elementView.transform != null) {
            elementView.OnSwapRefusedSpecial();
        }
    }

    /// <summary>
    /// Same key scheme as getElementLayer: ELEMENTS plus the layer value.
    /// </summary>
    private GameObject EnsureGridLayer(ElementLayer elementLayer) {
        return EnsureGridLayer((int)LayerOffset.ELEMENTS + (int)elementLayer);
    }

    /// <summary>
    /// Creates a layer on first use from the shared prefab and caches it under its key. It returns
    /// null, and caches nothing, when the provider has no prefab.
    /// </summary>
    private GameObject EnsureGridLayer(int layer) {
        GameObject layerGameObject = getLayer(layer);
        if (layerGameObject == null) {
            GameObject gridLayerPrefab = gridLayerPrefabProvider.Prefab;
            if (gridLayerPrefab != null) {
                layerGameObject = Instantiate(gridLayerPrefab);
                layerGameObject.transform.SetParent(transform);
                layerGameObject.transform.localScale = Vector3.one;
                // The key doubles as the sibling index, so higher keys draw later. This holds only
                // as long as lower keys already exist to fill the indexes before it.
                layerGameObject.transform.SetSiblingIndex(layer);
                setLayer(layerGameObject, layer);
            }
        }
        return layerGameObject;
    }

    /// <summary>
    /// Creates a view on its data's layer and places it in world space. Vector2.zero means "use the
    /// holder's centre", so an element cannot be placed explicitly at world origin this way; z
    /// becomes 0.
    /// </summary>
    private ElementViewAbstract CreateElement(ElementData elementData, Vector2 newPosition = default(Vector2)) {
        ElementViewAbstract elementView = null;
        GameObject elementLayer = EnsureGridLayer(elementData.layer);
        if (elementLayer != null) {
            elementView = CreateElement(elementData, elementLayer.transform);
            if (elementView != null) {
                // A default or zero position falls back to the holder's cell centre.
                if (newPosition == Vector2.zero) {
                    newPosition = convertToPosition(elementData.Holder);
                }
                elementView.transform.position = newPosition;
                // New elements go to the front of the sibling list, so they draw beneath existing
                // elements on that layer.
                elementView.transform.SetAsFirstSibling();
            }
        }
        return elementView;
    }
    
    /// <summary>
    ///     Instantiate an ElementViewAbstract instance from an element data and container
    /// </summary>
    /// <param name="data">The data</param>
    /// <param name="parent">The container</param>
    /// <returns>An ElementViewAbstract instance that already initialized.</returns>
    private ElementViewAbstract CreateElement(ElementData data, Transform parent) {
        // Returns null for an invalid token or a null parent. Retaining views also receive their
        // child, which is either reused or created, and the child's holder is set to Undefined
        // because it lives inside the parent.
        ElementViewAbstract elementView = null;
        if (data.token.isValid() && parent != null) {
            elementView = elementPool.getInstance(data.type, parent);
            if (elementView != null) {
                elementView.init(data, this);
                elementView.transform.localPosition = Vector3.zero;
                // Only retaining views carry a child; the child data is cast from data.child.
                if (elementView is ElementRetainAbstractView) {
                    var childData = (ElementData)data.child;
                    var childView = EnsureElement(childData, elementView.transform);
                    if(childView != null){
                        (elementView as ElementRetainAbstractView).RetainElement(childView);
                        // The retained child is given an Undefined holder.
                        childView.UpdateLocation(CellHolder.Undefined);
                    }
                }
            }
        }
        return elementView;
    }

    /// <summary>
    /// Reuses the view already mapped to the token and only reparents it; a new view is created
    /// only when none exists.
    /// </summary>
    private ElementViewAbstract EnsureElement(ElementData data, Transform parent) {
        ElementViewAbstract elementView = GetElementView(data.token);
        if (elementView == null) {
            elementView = CreateElement(data, parent);
        }
        else {
            // The existing view is moved under the new parent.
            elementView.transform.SetParent(parent);
        }
        return elementView;
    }

    /// <summary>
    /// Drains the route map, starting one coroutine per route, then raises the match-sound index
    /// once per call, so repeated moves in a cascade climb the clip list.
    /// </summary>
    public void onElementMoved(bool isWaterTrack = false) {
        // Pops until Count reaches zero, so every queued route is handled in this call.
        while (elementRouteMap.Count() > 0) {
            var elementRouteData = elementRouteMap.PopElementRoute();
            StartCoroutine (onElementMovedCoroutine(elementRouteData, isWaterTrack));
        }
        // Raised once per call, however many routes were drained.
        IncreaseMatchSFX();
    }

    /// <summary>
    /// Waits a frame before resolving the view. When no view exists yet, it creates one at the
    /// first route point and drops that point from the route, so the element appears at its start
    /// and moves only along the remaining points.
    /// </summary>
    private IEnumerator onElementMovedCoroutine(ElementRouteMap.ElementRouteData data, bool isWaterTrack = false) {
        yield return null;
        ElementData elementData = data.element.toElementData();
        ElementViewAbstract element = GetElementView(elementData.token);
        if (element == null) {
            // The first route point is taken as the spawn position and removed from the route.
            var src = data.route[0];
            data.route.RemoveAt(0);
            element = CreateElement(elementData, convertToPosition(src));
        }
        // A second frame passes before the route is assigned and movement starts.
        yield return null;
        element.route = data.route;
        element.startMoving(isWaterTrack ? true : false);
    }

    /// <summary>
    /// Tokens without a view are ignored.
    /// </summary>
    public void onElementBeforeSpread(ElementData data) {
        ElementViewAbstract elView = GetElementView(data.token);
        if (elView != null) {
            elView.OnBeforeSpread();
        }
    }

    
    #endregion

    #region grid-tutorial-state
    /// <summary>
    /// The hint object gets the token group; onGridEnabled(false) and OnDisable stop it.
    /// </summary>
    public void onElementSwapHinted(IEnumerable<Token> elementGroup) {
        elementSwapHint.Run(elementGroup);
    }

    /// <summary>
    /// Enabling or disabling always drops any touch in progress. On enabling, it picks a banner
    /// from the match-sound index reached during the last move: above 7 Amazing, 6–7 Excellent, 4–5
    /// a random one of Cool, Good Move or Awesome. Each banner then shows the five-moves-left
    /// banner once if movesLeft is 5. Finally the index is reset.
    /// </summary>
    public void onGridEnabled(bool enabled, int movesLeft) 
    {
        gridIsEnabled = enabled;
        
        // Set these nulls to prevent player is dragging when the grid is disabled.
        touchedElementView = null;
        // The phase is reset along with the touched element.
        touchPhase = TouchPhase.Canceled;
        
        // Disabling stops the hint, and the index is left unchanged.
        if (!enabled)
        {
            elementSwapHint.Stop();
        }
        else
        {
            // For example, a cascade that drove the index to 8 shows Amazing; 6 shows Excellent.
            if (matchSFXIndex > 7)
            {
                gAmazing.transform.localPosition = Vector3.zero;
                
                DOTween.Sequence().Append(gAmazing.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate
                    {
                        if (!AudioSFX.muted) {
                            sfxAmazing.Play();
                        }
                        DOTween.Sequence().SetDelay(0.3f)
                            .Append(gAmazing.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                            .AppendCallback(delegate
                            {
                                gAmazing.transform.localPosition = vTextPosOutsideScreen;
                                
                                // The five-moves banner is shown only while still active and is
                                // deactivated afterwards, so it appears once per level.
                                if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                                {
                                    gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                    DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale
                                                            (Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                        .AppendCallback(delegate
                                        {
                                            DOTween.Sequence().SetDelay(0.5f)
                                                .Append(gFiveMovesLeft.transform.DOScale(
                                                        Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                                .AppendCallback(delegate
                                                {
                                                    gFiveMovesLeft.transform.localPosition
                                                        = vTextPosOutsideScreen;
                                                    
                                                    gFiveMovesLeft.SetActive(false);
                                                });
                                        });
                                }
                            });
                    });
            }
            else if (matchSFXIndex > 5)
            {
                // Each banner scales in for 0.3 s, plays its sound, holds 0.3 s, scales out for
                // 0.3 s, and is parked off-screen.
                gExcellent.transform.localPosition = Vector3.zero;

                DOTween.Sequence().Append(gExcellent.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate
                    {
                        if (!AudioSFX.muted) {
                            sfxExcellent.Play();
                        }
                        DOTween.Sequence().SetDelay(0.3f)
                            .Append(gExcellent.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                            .AppendCallback(delegate
                            {
                                gExcellent.transform.localPosition = vTextPosOutsideScreen;

                                if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                                {
                                    gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                    DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale
                                                            (Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                        .AppendCallback(delegate
                                        {
                                            DOTween.Sequence().SetDelay(0.5f)
                                                .Append(gFiveMovesLeft.transform.DOScale(
                                                        Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                                .AppendCallback(delegate
                                                {
                                                    gFiveMovesLeft.transform.localPosition
                                                        = vTextPosOutsideScreen;
                                                    
                                                    gFiveMovesLeft.SetActive(false);
                                                });
                                        });
                                }
                            });
                    });
            }
            else if (matchSFXIndex > 3)
            {
                // gAwesome is the default for r == 2, since Range with ints excludes the upper
                // bound and yields 0, 1 or 2.
                GameObject gText = gAwesome;
                // The same r later picks the matching sound inside the callback.
                var r = UnityEngine.Random.Range(0, 3);
                if (r == 0)
                {
                    gText = gCool;
                } 
                else if (r == 1)
                {
                    gText = gGoodMove;
                }
                
                gText.transform.localPosition = Vector3.zero;

                DOTween.Sequence().Append(gText.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate
                    {
                        if (!AudioSFX.muted) {
                            if (r == 0)
                            {
                                sfxCool.Play();
                            } 
                            else if (r == 1)
                            {
                                sfxGoodMove.Play();
                            }
                            else
                            {
                                sfxAwesome.Play();
                            }
                        }
                        
                        DOTween.Sequence().SetDelay(0.3f)
                            .Append(gText.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                            .AppendCallback(delegate
                            {
                                gText.transform.localPosition = vTextPosOutsideScreen;
                                
                                if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
                                {
                                    gFiveMovesLeft.transform.localPosition = Vector3.zero;
                                    DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale
                                                            (Vector3.one, 0.3f).SetEase(Ease.OutBack))
                                        .AppendCallback(delegate
                                        {
                                            DOTween.Sequence().SetDelay(0.5f)
                                                .Append(gFiveMovesLeft.transform.DOScale(
                                                        Vector3.zero, 0.3f).SetEase(Ease.InBack))
                                                .AppendCallback(delegate
                                                {
                                                    gFiveMovesLeft.transform.localPosition
                                                        = vTextPosOutsideScreen;
                                                    
                                                    gFiveMovesLeft.SetActive(false);
                                                });
                                        });
                                }
                            });
                    });
            }
            else if (movesLeft == 5 && gFiveMovesLeft.activeSelf)
            {
                // No praise was earned, so only the five-moves banner plays, holding 0.5 s.
                gFiveMovesLeft.transform.localPosition = Vector3.zero;
                DOTween.Sequence().Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .AppendCallback(delegate
                    {
                        DOTween.Sequence().SetDelay(0.5f)
                            .Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                            .AppendCallback(delegate
                            {
                                gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                                gFiveMovesLeft.SetActive(false);
                            });
                    });
            }
            
            // Runs right away while the banner tweens continue, so the next move's count starts
            // from 0.
            ResetMatchSFX();
        }
    }

    /// <summary>
    /// StartCoroutine runs the body up to its first yield immediately, so shuffledElements is
    /// cleared inside this call.
    /// </summary>
    public void onGridShufflingStarted(IEnumerable<Token> tokens)
    {
        StartCoroutine (runGridShuffling(tokens));
    }

    /// <summary>
    /// The finish animation waits for two things: the start animation's callback and the model's
    /// shuffled layout via onGridShufflingFinished. They may arrive in either order, as long as the
    /// layout comes after onGridShufflingStarted.
    /// </summary>
    private IEnumerator runGridShuffling(IEnumerable<Token> tokens)
    {
        // Cleared first so a layout left from a previous shuffle cannot trigger the finish early.
        shuffledElements = null;
        
        bool isShufflingStarted = false;
        // Sets the flag when the start animation reports completion.
        gridShuffleAnimation.PlayStart(tokens, delegate(){ isShufflingStarted = true; });
        // Polled each frame until both the start animation is done and the layout has arrived.
        yield return new WaitUntil(() => isShufflingStarted && shuffledElements != null);
        // elementActionFinish is called with null once the shuffled elements are in place.
        gridShuffleAnimation.PlayFinish(shuffledElements, 
            delegate() { modelInterface.elementActionFinish(null); });
        
    }

    /// <summary>
    /// Supplies the second condition that runGridShuffling waits for.
    /// </summary>
    public void onGridShufflingFinished(IEnumerable<ElementData> elementGroup)
    {
        shuffledElements = elementGroup;
    }

    /// <summary>
    /// Shows a payout amount from the pool at the element's centre. Passing the element size
    /// centres it over multi-cell elements; if the pool returns nothing, nothing is shown.
    /// </summary>
    public void onElementPayout(int amount, ElementDescriptor elementDescriptor, 
                                        CellRC rc, ElementSize? elementSize = null) {
        
        ElementPayoutView elementPayoutView = elementPayoutPool.GetInstance(rc, elementDescriptor);
        if(elementPayoutView != null) {
            // Uses the same size-aware centre as convertToPosition.
            var position = convertToPosition(rc, elementSize);
            elementPayoutView.ShowAmount(amount, position);
        }
    }

    /// <summary>
    /// Relies on playerMovesView, found in Start.
    /// </summary>
    public void onStarFlyingStarted(CellRC cellRC) {
        playerMovesView.onStarFlyingStarted(convertToPosition(cellRC));
    }

    /// <summary>
    /// Tokens without a view are ignored.
    /// </summary>
    public void onElementChanged(ElementData elementData) {
        ElementViewAbstract elementView = GetElementView(elementData.token);
        if(elementView != null) {
            elementView.onChanged(elementData);
        }
    }
	
    /// <summary>
    /// Tokens without a view are ignored.
    /// </summary>
    public void SetElementTarget(Token elementToken, Token targetToken) {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null) {
            elementView.SetTarget(targetToken);
        }
    }

    /// <summary>
    /// objectiveView must be set; tokens without a view are ignored.
    /// </summary>
    public void ThrowElementIntoGoal(Token elementToken, GoalData goalData) {
        ElementViewAbstract elementView = GetElementView(elementToken);
        if (elementView != null) {
            objectiveView.ThrowElementIntoGoal(elementView, goalData);
        }
    }

    /// <summary>
    /// Flies a temporary copy of each spread element from the origin to the element it will
    /// replace, all in one paused parent sequence, then runs replaceCallBack. replaceElements is
    /// indexed alongside spreadElements, so it needs at least as many entries.
    /// </summary>
    public void SpreadElements(Token originToken, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack) {
        var originGo = getElement(originToken);
        // An empty list, null list or missing origin skips everything, including the callback.
        if(originGo != null && spreadElements != null && spreadElements.Count > 0 && replaceElements != null && replaceElements.Count > 0) {
            var originView = originGo.GetComponent<ElementViewAbstract>();
            // Created paused so all child sequences can be joined before anything plays.
            var spreadSeq = DOTween.Sequence().Pause();
            for(int i = 0, len = spreadElements.Count; i < len; ++i) {
                var spreadElement = spreadElements[i];
                // Replacement targets without an object are skipped, and their copy is not
                // created.
                var replaceElementGo = getElement(replaceElements[i]);
                if (replaceElementGo != null && replaceElementGo.gameObject != null) {
                    var startPos = originGo.transform.localPosition;
                    Vector3 addDistance = Vector3.zero;
                    float delay = 0f;
                    // Cactus copies start from per-index offsets with staggered delays: index 0
                    // waits 0.01 s, index 1 0.04 s, index 2 0.07 s. Later indexes get no offset
                    // but still get a growing delay.
                    if (originView is ElementCactusView)
                    {
                        if(i == 0)
                        {
                            addDistance = new Vector3(-9f, 21.7f);
                        }else if(i == 1)
                        {
                            addDistance = new Vector3(23.1f, 13.6f);
                        }else if(i == 2)
                        {
                            addDistance = new Vector3(3.5f, -2.4f);
                        }

                        startPos = originGo.transform.localPosition + addDistance;
                        delay = 0.01f + i * 0.03f;
                    }
                    else if(originView is ElementGeyserView)
                    {
                        // Geyser copies start half a cell left of and above the origin and wait
                        // 0.75 s.
                        startPos = originGo.transform.localPosition + new Vector3(-ViewConstant.GRID_CELL_SIZE.x * 0.5f, ViewConstant.GRID_CELL_SIZE.y * 0.5f);
                        delay = 0.75f;
                    }

                    // The end point is the target's world position.
                    var endPos = replaceElementGo.transform.position;
                    // Join runs the copies in parallel, and each copy's own delay staggers it.
                    spreadSeq.Join(DOTween.Sequence().SetDelay(delay)
                            .Append(originView is ElementGeyserView ?
                                SpreadElementGeyser(spreadElement, startPos, endPos)
                                : SpreadElement(spreadElement, startPos, endPos)));
                }
            }

            // Appended after the joined copies, so it runs once the longest copy has finished.
            if(replaceCallBack != null) {
                spreadSeq.AppendCallback(replaceCallBack);
            }

            spreadSeq.Play();
        }
    }

    /// <summary>
    /// Returns a sequence that flies a new temporary view, created under the grid's parent from the
    /// spread data, to endPosition, then deletes the view. Returns null if the view cannot be
    /// created.
    /// </summary>
    private Tween SpreadElement(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition) {
        Sequence resultSequence = null;
        // Together with the offset on the next position, the start moves 12 units down; a start y
        // of 50 becomes 38.
        startPosition += Vector3.down * 6; /*because of camera's position*/
        // The copy gets a freshly created token; the spread data's token is replaced by this call.
        spreadElementData.token = Token.create();
        // Created under the grid's parent rather than a grid layer, so it can fly across layers.
        ElementViewAbstract elementView = CreateElement(spreadElementData, transform.parent);
        if (elementView != null && elementView.gameObject != null) {
            // Water cover is off during the flight and turned back on at landing, just before
            // deletion.
            elementView.SetWaterCoverEnabled(false);
            GameObject go = elementView.gameObject;
            go.transform.localPosition = startPosition + new Vector3(0, -6); /*because of camera's position*/
            // Starts at 35% scale and hidden, so nothing shows during the stagger delay.
            go.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
            go.SetActive(false);
            // Shown at the start of its own sequence, then moves over 0.5 s with InSine while
            // growing to full size.
            resultSequence = DOTween.Sequence().AppendCallback(delegate {
                go.SetActive(true);
            }).Append(go.transform.DOMove(endPosition, .5f).SetEase(Ease.InSine))
            .Join(go.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack))
            .AppendCallback(delegate{
                // switch to water-cover state.
                elementView.SetWaterCoverEnabled(true);
                
                // remove this temporary object.
                DeleteElement(elementView);
            });
        }
        return resultSequence;
    }

    /// <summary>
    /// Like SpreadElement, but it keeps the data's token and does not change water cover. It flies
    /// in an arc: x moves linearly over 1 s while y rises 0.5 s and falls 0.5 s.
    /// </summary>
    private Tween SpreadElementGeyser(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition) {
        Sequence resultSequence = null;
        // Moves 12 units down in total, the same as SpreadElement.
        startPosition += Vector3.down * 6; /*because of camera's position*/
        ElementViewAbstract elementView = CreateElement(spreadElementData, transform.parent);
        if (elementView != null && elementView.gameObject != null) {
            GameObject go = elementView.gameObject;
            go.transform.localPosition = startPosition + new Vector3(0, -6); // because of camera's position
            go.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
            go.SetActive(false);
            // The peak is 2 above whichever is higher, the copy's start y or the target y, taken
            // when the sequence is built.
            resultSequence = DOTween.Sequence().AppendCallback(delegate {
                go.SetActive(true);
            }).Append(go.transform.DOMoveX(endPosition.x, 1f))
            .Join(DOTween.Sequence()
                .Append(go.transform.DOMoveY(Mathf.Max(go.transform.position.y, endPosition.y) + 2, 
                    .5f).SetEase(Ease.OutSine)).Append(go.transform.DOMoveY(endPosition.y, .5f).SetEase(Ease.InSine)))
            .Join(go.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack))
            .AppendCallback(delegate{
                // remove this temporary object.
                DeleteElement(elementView);
            });
        }
        return resultSequence;
    }

    /// <summary>
    /// Moves a view back under the grid layer of its holder's layer and places it in world space.
    /// It does nothing if that layer cannot be created.
    /// </summary>
    public void SetElementPosition(ElementViewAbstract elementView, Vector3 position) {
        if(elementView != null && elementView.transform != null) {
            // The layer is created if it does not exist yet.
            var gridLayer = EnsureGridLayer(elementView.Holder.layer);
            if(gridLayer != null) {
                elementView.transform.SetParent(gridLayer.transform);
                elementView.transform.position = position;
                // First sibling, matching CreateElement, so it draws under the other elements on
                // that layer.
                elementView.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Unknown tokens are ignored.
    /// </summary>
    public void DeleteCage(Token cageToken) {
        ElementViewAbstract cageView = GetElementView(cageToken);
        if(cageView != null) {
            cageView.startDestroying();
        }
    }

    /// <summary>
    /// Scales the win banner to 1.4x, plays the sound, holds 0.3 s, hides the banner, then releases
    /// level completion, about 0.9 s in total.
    /// </summary>
    public void ShowYouWin()
    {
        gYouWin.transform.localPosition = Vector3.zero;
        // Tween durations are 0.3 s in, a 0.3 s delay, and 0.3 s out.
        DOTween.Sequence().Append(gYouWin.transform.DOScale(Vector3.one * 1.4f, 0.3f).SetEase(Ease.OutBack))
            .AppendCallback(delegate
            {
                if (!AudioSFX.muted) {
                    sfxYouWin.Play();
                }
                DOTween.Sequence().SetDelay(0.3f)
                    .Append(gYouWin.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                    .AppendCallback(delegate
                    {
                        gYouWin.transform.localPosition = vTextPosOutsideScreen;
                        // Level completion is released only after the banner has gone.
                        modelInterface.ReleaseLevelComplete();
                    });
            });
    }

    /// <summary>
    /// Moves the held element from one retaining view to another and reports its token finished on
    /// arrival. Nothing happens if either view is missing or does not retain, or if the first holds
    /// nothing.
    /// </summary>
    public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken) {
        ElementRetainAbstractView spiderPlankView = GetElementView(spiderPlankToken) as ElementRetainAbstractView;
        ElementRetainAbstractView endPlank = GetElementView(endPlankToken) as ElementRetainAbstractView;

        if (spiderPlankView != null && endPlank != null) {
            // ReleaseElement returns the held element, or null if there is none.
            var spider = spiderPlankView.ReleaseElement();
            if (spider != null) {
                // Reparented to the grid root as the last sibling, so it draws above all layers
                // during the 0.5 s move.
                spider.transform.SetParent(transform);
                spider.transform.SetAsLastSibling();
                // RetainElement and the finish report run only after the move ends.
                DOTween.Sequence().Append(spider.transform.DOMove(endPlank.transform.position, 0.5f))
                    .AppendCallback(delegate {
                        endPlank.RetainElement(spider);
                        modelInterface.elementActionFinish(spider.Token);
                    });
            }
        }
    }

    /// <summary>
    /// Grows both boosters by 10% over 0.2 s, then slides the activator onto the booster over 0.25
    /// s. Returns the sequence duration (0.45 s), or 0 when either object is missing, so the caller
    /// can time its next step.
    /// </summary>
    public float AnimateCombiningOfBoosters(Token boosterToken, Token boosterActivatorToken) {
        float animateDuration = 0f;

        GameObject boosterGo = getElement(boosterToken);
        GameObject boosterActivatorGo = getElement(boosterActivatorToken);
        if(boosterGo != null && boosterActivatorGo != null) {
            // The activator becomes the last sibling so it draws above the booster it moves onto.
            boosterActivatorGo.transform.SetAsLastSibling();
            Sequence animateSequence = DOTween.Sequence().Pause();
            Tweener boosterScaleTweener = boosterGo.transform.DOScale(boosterGo.transform.localScale * 1.1f, 0.2f);
            Tweener boosterActivatorScaleTweener = boosterActivatorGo.transform
                .DOScale(boosterActivatorGo.transform.localScale * 1.1f, 
                            boosterScaleTweener.Duration());
            // The move uses the booster's local position, measured at this moment.
            Tweener boosterActivatorMoveTweener = boosterActivatorGo.transform.DOLocalMove(
                            boosterGo.transform.localPosition, 0.25f).SetEase(Ease.OutSine);
            animateSequence.Append(boosterScaleTweener)
                .Join(boosterActivatorScaleTweener).Append(boosterActivatorMoveTweener)
                .Play();
            // Read after Play; it covers both the scale step and the move step.
            animateDuration = animateSequence.Duration();
        }

        return animateDuration;
    }

    /// <summary>
    /// Spins and grows the element, shoots staggered beams from it to the listed cells in random
    /// order, then shrinks it and stops the spin. Particle effects come from pooled objects and are
    /// recycled by delayed sequences.
    /// </summary>
    public void ShootRainbow(Token elementToken, CellRCList rcList) {
        var elementView = GetElementView(elementToken);
        var startRc = elementView.Holder.rc;
        var startPos = elementView.transform.position;
        // The glow effect is spawned at the element and coloured with the RED element colour.
        var ps = (ObjectPoolManager.instance.SpawnFromPool ("ps-rainbow-glow", startPos)).GetComponent<ParticleSystem> ();
        var main = ps.main;
        main.startColor = Utils.GetElementColor (ElementColor.RED);

        // The glow stops after count·0.08 + 0.9 s and is recycled one second later; with 5 cells
        // it stops at 1.3 s.
        DOTween.Sequence().SetDelay((rcList.Count * 0.08f) + 0.4f + 0.5f)
        .AppendCallback(() => {
            ps.Stop ();

            DOTween.Sequence().SetDelay (1f).AppendCallback (() => {
                ObjectPoolManager.instance.Recycle (ps.gameObject);
            }).Play ();

        });

        // The element is marked AIR before it starts spinning.
        elementView.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
        // Turns 100 degrees per second indefinitely; Incremental loops keep adding rotation until
        // DOKill.
        elementView.transform.DORotate(new Vector3(0, 0, -100f), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // Beams start only after the 0.5 s grow to 1.2x.
        DOTween.Sequence().Append(elementView.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack))
        .AppendCallback(() => {
            // Fisher–Yates shuffle in place: each slot swaps with a random slot at or after it.
            // The caller's list is reordered.
            for (int i = 0; i < rcList.Count; i++) {
                var prevRc = rcList[i];
                var randIndex = UnityEngine.Random.Range(i, rcList.Count);
                rcList[i] = rcList[randIndex];
                rcList[randIndex] = prevRc;
            }

            for(var i = 0; i < rcList.Count; ++i) {
                var endRc = rcList.ElementAt(i);
                // The element's own cell gets no beam or hit, but its index still advances the
                // delay, leaving a 0.08 s gap.
                if(endRc == startRc) {
                    continue;
                }
                var endPos = convertToPosition(endRc);
                // Beam i starts at i·0.08 s, travels for 0.4 s, has its glow disabled 0.4 s after
                // starting, and is recycled one second later.
                DOTween.Sequence().SetDelay(i * 0.08f).AppendCallback(() => {
                    var psBeam = (ObjectPoolManager.instance.SpawnFromPool("ps-rainbow-beam", startPos))
                                .GetComponent<PsRainbowBeam>();
                    psBeam.Init(endPos - startPos, Utils.GetElementColor(ElementColor.RED));
                    StartCoroutine(RainbowBeamCurve(psBeam.gameObject,
                                        psBeam.transform.position, endPos));

                    DOTween.Sequence().SetDelay(0.4f).AppendCallback(() => {
                        psBeam.DisableGlow();

                        DOTween.Sequence().SetDelay(1f).AppendCallback(() => {
                            ObjectPoolManager.instance.Recycle(psBeam.gameObject);
                        }).Play();
                    }).Play();
                }).Play();

                // The hit effect appears 0.3 s after its beam starts.
                DOTween.Sequence().SetDelay((i * 0.08f) + 0.3f).AppendCallback(() => {
                    ObjectPoolManager.instance.SpawnFromPool("ps-rainbow-hit", endPos);
                }).Play();
            }

            // The shrink begins 0.3 s after the point where the last beam's slot would start and
            // lasts 0.25 s.
            DOTween.Sequence().SetDelay((rcList.Count * 0.08f) + 0.3f)
                    .Append(elementView.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
                    .AppendCallback(() => {
                        // DOKill ends the endless spin, and the zero-length rotate resets the
                        // angle.
                        elementView.transform.DOKill();
                        elementView.transform.DORotate(Vector3.zero, 0f);
                    }).Play();

        }).Play();

    }

    /// <summary>
    /// Moves a beam along a curve for 0.4 s, then snaps it to the end point.
    /// </summary>
    IEnumerator RainbowBeamCurve(GameObject gBeam, Vector3 startPos, Vector3 endPos){
        var startedTime = Time.time;
        // The control point sits 30% of the way along the line.
        var controlPos = 0.7f * startPos + 0.3f * endPos;
        // The control point is then pushed sideways by 30% of the distance, to the left of travel.
        // For start (0,0) and end (10,0) it becomes (3,3).
        controlPos +=  (0.3f * Vector3.Distance(startPos, endPos)) * 
                            new Vector3(startPos.y - endPos.y, endPos.x - startPos.x, 0f).normalized;

        while(true)
        {
            // The elapsed time is checked before each step, so the last frame lands exactly on
            // endPos.
            if(Time.time - startedTime >= 0.4f)
            {
                gBeam.transform.position =  endPos;
                break;
            }

            // t runs from 0 to 1 over the 0.4 s, and the beam is placed at the curve point for
            // that t.
            gBeam.transform.position = Utils.CalculateBezierPoint(startPos, controlPos, endPos, (Time.time - startedTime) / 0.4f);
            yield return null;
        }
    }
    #endregion
}
