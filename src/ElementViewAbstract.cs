/*
 * Base behaviour for the on-screen view of one grid element. init copies the token, type, size,
 * holder and swappability from ElementData and registers the object with the GridView. Later
 * changes and moves resolve the holder through the grid view into ground, water or air, which
 * toggles the shadow and the bobbing water cover. Route moves, goal flights and plain changes each
 * call modelInterface.elementActionFinish, and destruction ends in gridView.CompleteElementRemove.
 * Touch feedback and hint tweens both act on the transform's scale, so a hint that starts updating
 * kills any touch tween.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class ElementViewAbstract : MatchGameViewAbstract
{

    public Token Token { get; private set; }
    public ElementType ElementType { get; private set; }
    public CellHolder Holder { get; private set; }

    [Inject]
    public ModelInterface modelInterface { get; set; }
    [Inject]
    public CellSpriteProvider cellSpriteProvider { get; set; }

    public GameObject ShadowImage;
    public GameObject WaterCoverRoot;
    public GameObject WaterCoverMask;
    public GameObject WaterCoverImage;

    /// <summary>
    /// Width and height in cells, used in Start to size the touch area.
    /// </summary>
    ElementSize elementSize;
    bool isSwappable;

    /// <summary>
    /// Set by init; location updates, moves, flights and removal all go through it.
    /// </summary>
    protected GridView gridView;

    // For decoration
    protected Sequence floatingSequence;
    /// <summary>
    /// World-space area that receives touches. Start sets its size and TakeTouch recentres it on
    /// each call.
    /// </summary>
    private Bounds touchBounds = new Bounds();
    Token targetElementToken;
    /// <summary>
    /// Cells to pass through on the next startMoving. It must be set before that call, which clears
    /// it and sets it to null.
    /// </summary>
    public RouteList route;
    Tween touchTween;
    Tween hintTween;
    /// <summary>
    /// True from the hint tween's first update until the hint completes or is killed.
    /// </summary>
    bool hasHintPlaying;

    public ElementViewAbstract()
    {
        // The target token starts invalid, so no target exists until SetTarget is called.
        targetElementToken.invalidate();
    }

    public Token TargetElementToken
    {
        get
        {
            return targetElementToken;
        }
    }

    #region Unity lifecycle
    protected override void Start()
    {
        base.Start();

        // The touch area spans the element's full footprint: a 2 by 1 element gets twice the cell
        // width and one cell height. TransformVector then applies the view's scale and rotation to
        // give world units.
        var size = ViewConstant.GRID_CELL_SIZE;
        size.x *= elementSize.width;
        size.y *= elementSize.height;
        touchBounds.size = transform.TransformVector(size);

        if (ShadowImage != null)
        {
            ShadowImage.GetComponent<Image>().sprite = cellSpriteProvider.fetch("element_shadow");
        }
        if (WaterCoverMask != null)
        {
            WaterCoverMask.GetComponent<Image>().sprite = cellSpriteProvider.fetch("watercover_bottom_2");
        }
    }
    #endregion

    #region Model changed notify
    public virtual void init(ElementData elementData, GridView gridView)
    {
        this.gridView = gridView;
        if (gridView != null && gameObject != null)
            gridView.setElement(gameObject, elementData.token);
        Token = elementData.token;
        ElementType = elementData.type;
        elementSize = elementData.size;
        Holder = elementData.Holder;
        isSwappable = elementData.isSwappable;
        // Clearing the target, resetting scale and hiding the water cover remove any state left on
        // this view before the new element's data takes effect.
        targetElementToken.invalidate();
        transform.localScale = Vector3.one;
        hideWaterCover();
    }

    public virtual void startFlyingAway()
    {

    }

    public virtual void startDestroying()
    {
        // Subclasses run their own steps and then call this base, which finishes removal at once.
        onFinishDestroying();
    }

    /// <summary>
    /// Normally call when an element is destroyed/finnish flying to the Translation Area.
    /// Notify the gridView to complete the view of destroying element
    /// </summary>
    protected virtual void onFinishDestroying()
    {
        gridView.CompleteElementRemove(this);
    }

    public virtual void onChanged(ElementData elementData)
    {
        // The shadow and water cover are set for the current holder before the model is told the
        // action finished.
        UpdateLocation();

        // Notify the GridManager that it should update Grid sorting after this element change
        modelInterface.elementActionFinish(Token);
    }
    #endregion

    #region Do actions

    public void SetTarget(Token targetToken)
    {
        targetElementToken = targetToken;
    }

    public void UpdateLocation()
    {
        // gridView maps the holder to a physical location. The transform is not moved here; only
        // the shadow and water cover change.
        var location = gridView.GetLocation(Holder);
        UpdatePhysicalLocation(location);
    }

    public void UpdateLocation(CellHolder newHolder)
    {
        Holder = newHolder;
        UpdateLocation();
    }

    public void UpdatePhysicalLocation(ElementPhysicalLocation location)
    {
        // Ground shows the shadow. Water shows the bobbing cover without a shadow. Air hides both,
        // and any other value leaves both as they are.
        switch (location)
        {
            case ElementPhysicalLocation.GROUND:
                hideWaterCover();
                showShadow();
                break;
            case ElementPhysicalLocation.WATER:
                showWaterCover();
                hideShadow();
                break;
            case ElementPhysicalLocation.AIR:
                hideWaterCover();
                hideShadow();
                break;
        }
    }

    void showShadow()
    {
        if (ShadowImage != null)
        {
            ShadowImage.SetActive(true);
            // Making the shadow the first child keeps it drawn behind the element's other images.
            ShadowImage.transform.SetAsFirstSibling();
        }
    }

    void hideShadow()
    {
        if (ShadowImage != null)
        {
            ShadowImage.SetActive(false);
            ShadowImage.transform.SetAsFirstSibling();
        }
    }

    public virtual bool GetWaterCoverEnabled()
    {
        // The cover counts as present only when a mask is assigned; showing and hiding it then
        // also use WaterCoverImage and WaterCoverRoot.
        return WaterCoverMask != null;
    }

    public virtual void SetWaterCoverEnabled(bool enabled = true)
    {
    }

    protected virtual void showWaterCover()
    {
        if (GetWaterCoverEnabled())
        {
            WaterCoverImage.SetActive(true);
            WaterCoverMask.SetActive(true);
            StartFloatingInTheWater();
        }
    }

    protected virtual void hideWaterCover()
    {
        if (GetWaterCoverEnabled())
        {
            WaterCoverImage.SetActive(false);
            WaterCoverMask.SetActive(false);
            StopFloatingInTheWater();
        }
    }
    #endregion

    #region Moving animations

    protected virtual void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        // Skip update location for water track because it is on water surface
        if (!isWaterTrack)
        {
            UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
        }
    }

    protected virtual void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    {
        if (!isWaterTrack)
        {
            // The punch bounces the element by JUMP_PUNCH with one vibration over JUMP_DURATION
            // and returns it to its landing spot.
            sequence.Append(transform.DOPunchPosition(ViewConstant.JUMP_PUNCH, ViewConstant.JUMP_DURATION, 1, 0, false));
        }
    }

    protected virtual void OnCompleteMoving()
    {
        // Runs as the sequence's last callback, after Holder was set to the route's last entry, so
        // the shadow and water cover match where the element landed.
        UpdateLocation();

        // Notify the GridManager that it should update Grid sorting after this element change
        modelInterface.elementActionFinish(Token);
    }

    public void startMoving(bool isWaterTrack = false)
    {
        // The sequence is built paused, so nothing moves until every step is appended and Play is
        // called.
        var anims = DOTween.Sequence().Pause();
        OnBeginMoving(anims, isWaterTrack);

        var needSkipScale = false;
        var prevHolderPosition = transform.position;
        var newHolderPosition = prevHolderPosition;

        for (int i = 0, count = route.Count; i < count; ++i)
        {
            var holder = route[i];
            // Holder advances with each route entry, so after the loop it holds the last one,
            // Undefined included.
            Holder = holder;
            // An Undefined entry adds no step of its own. It marks that the next real cell is
            // reached by shrinking to zero, a brief move and growing back, instead of sliding.
            if (Holder.Equals(CellHolder.Undefined))
            {
                needSkipScale = true;
                continue;
            }

            newHolderPosition = gridView.convertToPosition(Holder);
            var dist = Vector3.Distance(prevHolderPosition, newHolderPosition);
            // Time is 0.1 seconds per unit of distance. Example: cells 10 units apart give 1 s.
            // After an Undefined entry that splits into 0.25 s shrinking, (1 − 0.25) / 10 = 0.075
            // s moving and 0.675 s growing, still 1 s in total.
            var delayTime = dist * 0.1f;

            if (needSkipScale)
            {
                needSkipScale = false;

                var elementScale = transform.localScale;

                var fadeScaleTime = delayTime / 4f;

                anims.Append(transform.DOScale(0f, fadeScaleTime));

                var moveTime = (delayTime - fadeScaleTime) / 10;
                anims.Append(transform.DOMove(newHolderPosition, moveTime, false));
                anims.Append(transform.DOScale(elementScale, delayTime - fadeScaleTime - moveTime));
            }
            else if (isWaterTrack)
            {
                // Water moves take twice as long and use the default ease.
                delayTime *= 2;
                anims.Append(transform.DOMove(newHolderPosition, delayTime, false));
            }
            else
            {
                // Land moves accelerate with InQuad.
                anims.Append(transform.DOMove(newHolderPosition, delayTime, false).SetEase(Ease.InQuad));
            }

            // Distance is measured from the last real cell, so Undefined entries do not reset it.
            prevHolderPosition = newHolderPosition;
        }
        // Clearing and dropping the route means each move needs a newly assigned route.
        route.Clear();
        route = null;

        OnEndMovingJump(anims, isWaterTrack);

        anims.AppendCallback(OnCompleteMoving);
        anims.Play();
    }


    public virtual void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        // Flies along the cubic path with the default duration and deletes this view from the grid
        // when it lands. The model is told the action finished right away, while the flight is
        // still running.
        StartCoroutine(FlyToObjectAfterBeingCollected(this.gameObject, goalView, goalData, BezierType.CUBIC, 0, () =>
        {
            gridView.DeleteElement(this);
        }
        ));

        // Notify the GridManager that it should update Grid sorting after this element change
        modelInterface.elementActionFinish(Token);
    }

    protected IEnumerator FlyToObjectAfterBeingCollected(GameObject gFlying, GoalAbstractView goalView, GoalData? goalData = null, BezierType bezierType = BezierType.QUADRATIC, float duration = 0, TweenCallback callBack = null)
    {
        var prevParent = gFlying.transform.parent;
        // Moving the object under the goal view's grandparent as the last sibling lets it draw
        // above the grid during the flight; the old parent is restored on arrival.
        gFlying.transform.SetParent(goalView.transform.parent.parent);
        gFlying.transform.SetAsLastSibling();

        // Only this element's own shadow and water cover are hidden; any other flying object is
        // left as it is.
        if (gFlying == gameObject)
        {
            hideWaterCover();
            hideShadow();
        }

        // Hunter goals always use the quadratic path and end 2 units above the goal.
        var targetIsHunter = goalView is HunterView;
        if (targetIsHunter) bezierType = BezierType.QUADRATIC;
        // A duration of 0 means the default for the chosen path type.
        if (duration == 0) duration = bezierType == BezierType.CUBIC ? ViewConstant.ELEMENT_FLY_TO_GOAL_CUBIC_DURATION : ViewConstant.ELEMENT_FLY_TO_GOAL_DURATION;

        var startPos = gFlying.transform.position;

        // On the cubic path, the first control point sits 30% of the way toward the goal and 6
        // units below the start. The second sits 70% of the way and 6 units above the goal. The
        // quadratic path uses one point halfway across and 6 units above the goal.
        var controlPos1 = new Vector3(gFlying.transform.position.x * 0.7f + goalView.transform.position.x * 0.3f, gFlying.transform.position.y - 6);
        var controlPos2 = new Vector3(gFlying.transform.position.x * 0.3f + goalView.transform.position.x * 0.7f, goalView.transform.position.y + 6);
        var controlPos = new Vector3(gFlying.transform.position.x * 0.5f + goalView.transform.position.x * 0.5f, goalView.transform.position.y + 6);
        var endPos = goalView.transform.position;

        if (targetIsHunter)
        {
            endPos += new Vector3(0, 2);
        }

        // Elapsed time comes from Time.time, so the game's time scale changes the flight speed.
        var startedTime = Time.time;
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Progress is recomputed after each frame from elapsed time, and clamped to exactly 1
            // so the finishing check below matches.
            var t = (Time.time - startedTime) / duration;
            if (t >= 1)
            {
                t = 1;
            }
            else if (bezierType == BezierType.CUBIC)
            {
                // Only the cubic path is eased; the quadratic path moves at linear progress.
                t = GetSineInOut(t);
            }

            if (bezierType == BezierType.QUADRATIC)
            {
                gFlying.transform.position = Utils.CalculateBezierPoint(startPos, controlPos, endPos, t);
            }
            else if (bezierType == BezierType.CUBIC)
            {
                gFlying.transform.position = Utils.CalculateBezierPointCubic(startPos, controlPos1, controlPos2, endPos, t);
            }

            // Scale 1 − 1.5t² + t starts at 1, peaks near 1.17 at t = 1/3 and ends at 0.5.
            gFlying.transform.localScale = Vector3.one * CalculateScale(t);

            // Every Image under the object gets white with alpha from CalculateTransparency, which
            // replaces any tint it had.
            Vector4 transparentColor = Vector4.one;
            transparentColor.w = CalculateTransparency(t);

            Image[] imageList = gFlying.transform.GetComponentsInChildren<Image>();
            foreach (Image com in imageList)
            {
                com.color = transparentColor;
            }

            // On arrival the goal view animates taking the goal data, the parent is restored, the
            // images return to opaque white and the callback runs.
            if (t == 1) // Finish
            {
                goalView.AnimateTaking(goalData);
                gFlying.transform.SetParent(prevParent);
                foreach (Image com in imageList)
                {
                    com.color = Vector4.one;
                }
                if (callBack != null)
                {
                    callBack();
                }
                break;
            }
        }
    }

    protected float CalculateScale(float t)
    {
        return 1f - 1.5f * t * t + t;
    }

    protected float CalculateTransparency(float t)
    {
        // Opaque until t = 0.8, then fading linearly: alpha is 0.5 at t = 0.9 and 0 at t = 1.
        return Mathf.Min(1f, 5f - 5 * t);
    }

    protected float GetSineInOut(float t)
    {
        // Both halves equal (1 − cos(πt)) / 2, which eases in and out: t = 0.25 gives about 0.146,
        // t = 0.5 gives 0.5 and t = 1 gives 1.
        if (t <= 0.5f)
        {
            return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
        }
        else
        {
            return Mathf.Sin((t - 0.5f) * Mathf.PI) * 0.5f + 0.5f;
        }
    }
    #endregion

    #region Decoration animations
    void StartFloatingInTheWater()
    {
        // Built once as a 4 second loop that repeats forever: 1 second each up to 1.5, back to 0,
        // down to −1.5 and back. Later calls resume the paused sequence.
        if (floatingSequence == null)
        {
            floatingSequence = DOTween.Sequence();
            floatingSequence.Append(WaterCoverRoot.transform.DOLocalMoveY(1.5f, 1f, false).SetEase(Ease.OutSine));
            floatingSequence.Append(WaterCoverRoot.transform.DOLocalMoveY(0, 1f, false).SetEase(Ease.InSine));
            floatingSequence.Append(WaterCoverRoot.transform.DOLocalMoveY(-1.5f, 1f, false).SetEase(Ease.OutSine));
            floatingSequence.Append(WaterCoverRoot.transform.DOLocalMoveY(0, 1f, false).SetEase(Ease.InSine));
            floatingSequence.SetLoops(-1);
        }
        else
        {
            floatingSequence.Play();
        }
    }

    void StopFloatingInTheWater()
    {
        if (floatingSequence != null)
        {
            // Pausing keeps the sequence for reuse, and the root snaps back to its rest position.
            floatingSequence.Pause();
            WaterCoverRoot.transform.localPosition = Vector3.zero;
        }
    }

    public bool HasHintPlaying()
    {
        // A hint counts as playing only after its first update, not merely once it is created.
        return hintTween != null && hintTween.IsActive() && hasHintPlaying;
    }

    public void PlayTouch()
    {
        // Touch feedback is skipped for non-swappable elements and while a hint is scaling the
        // element.
        if (!HasHintPlaying() && isSwappable)
        {
            // First comes a squeeze of −0.6 scale over about 0.127 s. Then a 0.1 wobble with 7
            // vibrations fills the rest of ELEMENT_TOUCHED_ANIMATION_DURATION.
            var punchUpValue = new Vector2(-0.6f, -0.6f);
            var punchUpTime = 0.12727273f;
            var punchUpVibrato = 1;

            var punchDownValue = new Vector2(0.1f, 0.1f);
            var punchDownTime = ViewConstant.ELEMENT_TOUCHED_ANIMATION_DURATION - punchUpTime;
            var punchDownVibrato = 7;

            touchTween = DOTween.Sequence()
                .Append(transform.DOPunchScale(punchUpValue, punchUpTime, punchUpVibrato, 0f))
                .Append(transform.DOPunchScale(punchDownValue, punchDownTime, punchDownVibrato, 1f))
                .SetAutoKill(true)
                .OnKill(() =>
                {
                    // Clearing the reference on kill lets KillTouchTween see that no touch tween
                    // remains.
                    touchTween = null;
                })
                .Play();
        }
    }

    public void KillTouchTween()
    {
        if (touchTween != null && touchTween.IsActive())
        {
            // Kill(true) completes the tween first, so the punch ends at its start scale rather
            // than part-way.
            touchTween.Kill(true);
        }
    }

    public Tween CreateHintTween(Sequence jointSequence)
    {
        // The hint punches scale SWAP_HINT_LOOPS times. When a sequence is given, the hint is
        // joined to play alongside it, and the tween is returned either way.
        hintTween = transform.DOPunchScale(ViewConstant.ELEMENT_SCALE_PUNCH, ViewConstant.SWAP_HINT_DURATION, 1, 1f)
            .SetLoops(ViewConstant.SWAP_HINT_LOOPS)
            .OnUpdate(OnHintUpdate)
            .OnComplete(OnHintComplete)
            .OnKill(OnHintKill);

        if (jointSequence != null)
        {
            jointSequence.Join(hintTween);
        }

        return hintTween;
    }

    void OnHintUpdate()
    {
        // On the hint's first update the touch tween is ended, so the two don't change scale at
        // once.
        if (!hasHintPlaying)
        {
            hasHintPlaying = true;

            KillTouchTween();
        }
    }

    void OnHintKill()
    {
        // A killed hint clears the playing flag the same way a completed one does, then drops its
        // reference.
        OnHintComplete();
        hintTween = null;
    }

    void OnHintComplete()
    {
        hasHintPlaying = false;
    }

    /// <summary>
    /// Take the touch on this view
    /// </summary>
    /// <param name="touchPosition"></param>
    /// <returns>The touch is taken</returns>
    public bool TakeTouch(Vector3 touchPosition)
    {
        bool taken = false;

        // We only allow touch if element is in CELL holder at normal layer
        if (Holder.layer == ElementLayer.TOP && Holder.rc != CellRC.Undefined)
        {
            var tPos = this.transform.position;

            var rect = GetComponent<RectTransform>();
            if (rect != null)
            {
                // The centre shifts by the pivot's offset from (0.5, 0.5). For pivot (0.5, 0) the
                // offset is (0, −0.5), so the centre moves up 0.5 world units.
                var delta = rect.pivot - Vector2.one / 2f;
                tPos.x -= delta.x;
                tPos.y -= delta.y;
            }

            // Copying the touch's depth puts the point on the bounds' centre plane, so only x and
            // y decide Contains.
            tPos.z = touchPosition.z;
            touchBounds.center = tPos;

            taken = touchBounds.Contains(touchPosition);
        }

        return taken;
    }
    #endregion

    #region Special elements
    /// <summary>
    /// Method called when the element is selected successfully by users
    /// </summary>
    public virtual void OnSelectedSpecial()
    {

    }

    /// <summary>
    /// Method called when we refuse to swap specialElement
    /// </summary>
    public virtual void OnSwapRefusedSpecial()
    {

    }

    /// <summary>
    /// Method called before the Spread is performed with specialElement
    /// </summary>
    public virtual void OnBeforeSpread()
    {
        
    }
    /// <summary>
    /// Remove the specialElement if it do
    /// </summary>
    /// <returns></returns>
    public virtual bool Remove()
    {
        // By default there is nothing to remove, so false is returned.
        return false;
    }
    #endregion
}
