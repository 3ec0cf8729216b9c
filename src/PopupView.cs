/*
 * Abstract base for popup panels that scale themselves to the parent canvas, slide or grow into
 * view, and slide out and destroy themselves. init must run first: AdjustLayout sets the uniform
 * localScale that Show and Hide read back as scaleX, and init also captures the shroud's authored
 * alpha and the gem meter. Show and Hide choose start and end positions from alignType, offset by
 * the main camera's horizontal rect offset. Where a shroud exists, the slide-in waits for its fade
 * and the slide-out fades it afterwards. When destroyed, the object pops itself from the injected
 * popup stack if it is on top.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;

public abstract class PopupView : View
{
	public enum AlignType
	{
		CENTER, LEFT, RIGHT, LEFT_AND_RIGHT, STRETCH_HORIZONTALLY, MAIN_MENU,  
		GEM_SHOP, BIRDPEDIA_INFORMATION, BIRD_REWARD
	};

	public enum State
	{
		OPEN, CLOSED, BUSY
	};

	public AlignType alignType;

	/// <summary>
	/// Optional dimming overlay. When it is null, slides start at once and closing skips the fade.
	/// </summary>
	public GameObject gShroud;

	protected DeviceOrientation currentOrientation;
	/// <summary>
	/// Set by the first SlideOut so that further close requests do not start a second tween or a
	/// second Destroy.
	/// </summary>
	private bool isDestroying;
	protected State state;

	private GemMeterView gemMeterView;
	/// <summary>
	/// Target alpha for the fade-in and the starting alpha for the fade-out. It is 0.5 until init
	/// reads the shroud image's own alpha.
	/// </summary>
	private float fShroudStartingOpacity = 0.5f;

	/// <summary>
	/// Shared stack of open popups. This class only removes itself, in OnDestroy.
	/// </summary>
	[Inject]
	public Stack<PopupView> popups
	{
		get;
		set;
	}

	public virtual void init()
	{
		// Runs before anything reads transform.localScale, since Show and Hide use the scale this
		// sets to size the slide offsets.
		AdjustLayout();
		currentOrientation = Input.deviceOrientation;

		if(gShroud != null){
			fShroudStartingOpacity = gShroud.GetComponent<Image>().color.a;
		}

		gemMeterView = GameObject.FindObjectOfType<GemMeterView>();
	}

	public virtual void OnCancel()
	{
		// Forwards to the callback overload, so a subclass overriding only that overload also
		// handles parameterless cancels.
		OnCancel(null);
	}

	public virtual void OnCancel(TweenCallback callback)
	{
		Hide(callback);
	}

	public virtual void Show(TweenCallback callBack = null)
	{
		// width and height are the panel's unscaled rect size. Multiplying by scaleX gives its
		// on-canvas size, because AdjustLayout applies one uniform scale.
		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;
		float scaleX = transform.localScale.x;

		RectTransform parent = transform.parent.GetComponent<RectTransform>();
		float sourceWidth = parent.rect.width;
		float sourceHeight = parent.rect.height;

		MainCamera mainCamera = Camera.main.GetComponent<MainCamera>();
		float mainCameraRectOffset = mainCamera.xRectOffsetFromCanvas;

        // Adds one unit each time Show is called, so repeated calls accumulate.
        transform.localPosition = transform.localPosition + Vector3.forward; // HACK: Z-fight

        if (alignType == AlignType.CENTER)
		{
			// Starts one parent width left of centre and ends at centre. For example, with a
			// 1080-wide parent and zero offset it moves from -1080 to 0 in 0.5 s.
			transform.localPosition = new Vector3(mainCameraRectOffset - sourceWidth * 1, 0, transform.localPosition.z);
			SlideIn (new Vector3 (mainCameraRectOffset, 0, transform.localPosition.z), 0.5f, Ease.OutBack, callBack);
		} 
		else if (alignType == AlignType.LEFT)
		{
			// The end x puts the scaled panel's centre half its width inside the parent's left
			// edge at -sourceWidth/2; the start is one parent width further left. For example,
			// with parent 1080, panel 400 and scale 1.5: from -1320 to -240.
			transform.localPosition = new Vector3 (mainCameraRectOffset - sourceWidth * 1.5f + (width * scaleX * 0.5f), 0, transform.localPosition.z);
			SlideIn (new Vector3 (mainCameraRectOffset - sourceWidth * 0.5f + (width * scaleX * 0.5f), 0, transform.localPosition.z), 0.25f, Ease.OutSine, callBack);
		}
		else if (alignType == AlignType.RIGHT) 
		{
			// Mirror image of LEFT, entering from the right edge.
			transform.localPosition = new Vector3 (mainCameraRectOffset + sourceWidth * 1.5f - (width * scaleX * 0.5f), 0, transform.localPosition.z);
			SlideIn (new Vector3 (mainCameraRectOffset + sourceWidth * 0.5f - (width * scaleX * 0.5f), 0, transform.localPosition.z), 0.25f, Ease.OutSine, null);
		}
		else if (alignType == AlignType.LEFT_AND_RIGHT) 
		{
			// No slide: the panel is centred and grows from zero to the scale AdjustLayout set,
			// over 0.25 s.
			transform.localPosition = new Vector3 (mainCameraRectOffset, 0, transform.localPosition.z);

			Vector3 toScale = transform.localScale;
			transform.localScale = new Vector3 (0, 0);
			ScaleIn (toScale, 0.25f, Ease.OutBack);
		} 
		else if (alignType == AlignType.STRETCH_HORIZONTALLY) 
		{
			// Same growth as LEFT_AND_RIGHT, but 50 units below centre.
			transform.localPosition = new Vector3 (mainCameraRectOffset, -50, transform.localPosition.z);

			Vector3 toScale = transform.localScale;
			transform.localScale = new Vector3 (0, 0);
			ScaleIn (toScale, 0.25f, Ease.OutBack);
		}
		else if (alignType == AlignType.MAIN_MENU) 
		{
			// Horizontal path as in LEFT. The y value aligns the panel's top with the parent's
			// top, using scaleX for the height because the scale is uniform.
			transform.localPosition = new Vector3 (mainCameraRectOffset - sourceWidth * 1.5f + (width * scaleX * 0.5f), sourceHeight * 0.5f - height * scaleX * 0.5f, transform.localPosition.z);
			SlideIn (new Vector3 (mainCameraRectOffset - sourceWidth * 0.5f + (width * scaleX * 0.5f), sourceHeight * 0.5f - height * scaleX * 0.5f, transform.localPosition.z), 0.25f, Ease.OutSine, callBack);
		}
		else if (alignType == AlignType.BIRDPEDIA_INFORMATION) 
		{
			transform.localPosition = new Vector3(mainCameraRectOffset - sourceWidth * 1, 0, transform.localPosition.z);
			SlideIn(new Vector3(mainCameraRectOffset, 0, transform.localPosition.z), 0.25f, Ease.Linear, callBack);
		} 
		else if (alignType == AlignType.BIRD_REWARD) 
		{
			transform.localPosition = new Vector3(mainCameraRectOffset, 0, transform.localPosition.z);
			ShroudFadeIn(null);
			Show(callBack);
		}

        // Plays as soon as Show is called, not when the tween finishes.
        AudioManager.Play (SFX.Type.POPUP_IN);
	}

	/// <summary>
	/// Slides menu from off-screen to end position.
	/// </summary>
	/// <param name="endPosition">End position.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="callBack">Call back.</param>
	protected void SlideIn(Vector3 endPosition, float duration, Ease easeType, TweenCallback callBack = null)
	{
		if (gShroud != null)
		{
			// Waits for the shroud to fade in first, and only then slides. The callback fires when
			// the slide completes.
			StartCoroutine(ShroudFadeIn(delegate() {
				transform.DOLocalMove(endPosition, duration, false)
					.SetEase(easeType)
					.OnComplete(callBack);
			}));
		}
		else
		{
			// Without a shroud the slide starts immediately. With one, CENTER takes 0.25 s of fade
			// plus 0.5 s of slide.
			transform.DOLocalMove(endPosition, duration, false)
				.SetEase(easeType)
				.OnComplete(callBack);
		}
	}

	protected virtual IEnumerator ShroudFadeIn(TweenCallback callBack = null)
	{
		// Alpha is delta*4*opacity, reaching the full value at 0.25 s. For example, with opacity
		// 0.5 it is 0.2 at 0.1 s. The shroud colour is forced to black.
		float startedTime = Time.time;
		gShroud.SetActive(true);
		Image image = gShroud.GetComponent<Image>();
		while (true)
		{
			float delta = Time.time - startedTime;
			if (delta >= 0.25f)
			{
				image.color = new Color(0, 0, 0, fShroudStartingOpacity);
				// The callback runs once, on the frame the fade completes.
				if (callBack != null)
					callBack.Invoke();
                break;
			}
			else
			{
				image.color = new Color(0, 0, 0, delta * 4 * fShroudStartingOpacity);
				yield return null;
			}
		}
	}

	/// <summary>
	/// Scales menu from off-screen to end scale.
	/// </summary>
	/// <param name="toScale">To scale.</param>
	/// <param name="duration">Duration.</param>
	protected void ScaleIn(Vector3 toScale, float duration, Ease easeType)
	{
		// A one-tween sequence with no completion callback, so growth-based Show cases never
		// invoke callBack.
		DOTween.Sequence().Append(transform.DOScale(toScale, duration)
			.SetEase(easeType));
	}


	/// <summary>
	/// Hide this menu.
	/// </summary>
	public virtual void Hide(TweenCallback callback = null)
	{
		// Exit targets mirror the Show start positions for LEFT, RIGHT, MAIN_MENU and
		// BIRDPEDIA_INFORMATION. CENTER and BIRD_REWARD leave one parent width to the right.
		// LEFT_AND_RIGHT and STRETCH_HORIZONTALLY move up by a full parent height.
		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;
		float scaleX = transform.localScale.x;

		RectTransform parent = transform.parent.GetComponent<RectTransform>();
		float sourceWidth = parent.rect.width;
		float sourceHeight = parent.rect.height;

		MainCamera mainCamera = Camera.main.GetComponent<MainCamera>();
		float mainCameraRectOffset = mainCamera.xRectOffsetFromCanvas;

		if (alignType == AlignType.LEFT)
		{
			SlideOut(new Vector3 (mainCameraRectOffset - sourceWidth * 1.5f + (width * scaleX * 0.5f), 0, transform.localPosition.z), 0.25f, Ease.InSine, callback);
		}
		else if (alignType == AlignType.RIGHT)
		{
			SlideOut(new Vector3 (mainCameraRectOffset + sourceWidth * 1.5f - (width * scaleX * 0.5f), 0, transform.localPosition.z), 0.25f, Ease.InSine, callback);
		}
		else if (alignType == AlignType.CENTER)
		{
			SlideOut(new Vector3 (mainCameraRectOffset + sourceWidth * 1, 0, transform.localPosition.z), 0.5f, Ease.InBack, callback);
		}
		else if (alignType == AlignType.LEFT_AND_RIGHT) 
		{
			SlideOut(new Vector3 (mainCameraRectOffset, sourceHeight, transform.localPosition.z), 0.5f, Ease.InBack, callback);
		} 
		else if (alignType == AlignType.STRETCH_HORIZONTALLY) 
		{
			SlideOut(new Vector3 (mainCameraRectOffset, sourceHeight, transform.localPosition.z), 0.5f, Ease.InBack, callback);
		}
		else if (alignType == AlignType.MAIN_MENU) 
		{
			SlideOut(new Vector3 (mainCameraRectOffset - sourceWidth * 1.5f + (width * scaleX * 0.5f), sourceHeight * 0.5f - height * scaleX * 0.5f, transform.localPosition.z), 0.25f, Ease.InSine, callback);
		}
		else if (alignType == AlignType.BIRDPEDIA_INFORMATION) 
		{
			SlideOut(new Vector3(mainCameraRectOffset - sourceWidth * 1, 0, transform.localPosition.z), 0.25f, Ease.Linear, callback);
		}
		else if (alignType == AlignType.BIRD_REWARD) 
		{
			SlideOut(new Vector3(mainCameraRectOffset + sourceWidth * 1, 0, transform.localPosition.z), 0.5f, Ease.InBack, callback);	
		}
		else
		{
			// Reached only by GEM_SHOP. It destroys at once, with no tween, shroud fade or
			// callback.
			Destroy(gameObject);
		}

        // Plays even when SlideOut returns early because a close is already in progress.
        AudioManager.Play (SFX.Type.POPUP_OUT);
	}

	/// <summary>
	/// Slides the out to toPos.
	/// </summary>
	/// <param name="toPos">To position.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="callback">Callback.</param>
	protected void SlideOut(Vector3 toPos, float duration, Ease easeType, TweenCallback callback = null)
	{
		// Every close goes through here, so this flag makes closing happen only once per object.
		if (isDestroying)
			return;
		
		isDestroying = true;
		Sequence seq = DOTween.Sequence();
		seq.Append(transform.DOLocalMove(toPos, duration, false).SetEase(easeType));
		// Order after the move: shroud fade, then Destroy, then the callback. Unity defers Destroy
		// to the end of the frame, so the object still exists while the callback runs.
		seq.AppendCallback(delegate() {
			if (gShroud != null)
			{
				StartCoroutine(ShroudFadeOut(delegate() {
					Destroy(gameObject);
					if (callback != null)
						callback.Invoke();
				}));
			}
			else
			{
				Destroy(gameObject);
				if (callback != null)
					callback.Invoke();
			}
		});
	}

	/// <summary>
	/// Alpha falls as (0.25 - delta)*4*opacity. For example, with opacity 0.5 it is 0.3 at 0.1 s.
	/// </summary>
	protected virtual IEnumerator ShroudFadeOut(TweenCallback callBack)
	{
		float startedTime = Time.time;
		// Activates the shroud so the fade is visible even if it had been hidden.
		gShroud.SetActive(true);
		Image image = gShroud.GetComponent<Image>();
		while (true)
		{
			float delta = Time.time - startedTime;
			if (delta >= 0.25f)
			{
				if (callBack != null)
					callBack.Invoke();
				break;
			}
			else
			{
				image.color = new Color(0, 0, 0, (0.25f - delta) * 4 * fShroudStartingOpacity);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Handles switching between portrait and landscape, or any other type of layout adjustment.
	/// </summary>
	public virtual void UseLandscapeLayout()
	{
		// Both orientation hooks only recompute the scale from the parent's current rect.
		AdjustLayout();
	}

	public virtual void UsePortraitLayout()
	{
		AdjustLayout();
	}

	public virtual void AdjustLayout()
	{
		// Computes one uniform scale from the parent rect and the panel's unscaled rect, and
		// applies it on the last line. GEM_SHOP matches no branch and gets 1.
		RectTransform parent = transform.parent.GetComponent<RectTransform>();
		float sourceWidth = parent.rect.width;
		float sourceHeight = parent.rect.height;

		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;

		float scale = 1.0f;
		if (alignType == AlignType.CENTER)
		{
			// Fits within 85% of both dimensions. For example, a 1080x1920 parent and an 800x1000
			// panel give min(1.1475, 1.632) = 1.1475.
			float scaleX = sourceWidth * 0.85f / width;
			float scaleY = sourceHeight * 0.85f / height;
			scale = Mathf.Min (scaleX, scaleY);
		}
		else if (alignType == AlignType.LEFT)
		{
			// LEFT and RIGHT fill the parent's full height.
			scale = sourceHeight * 1f / height;
		}
		else if (alignType == AlignType.RIGHT)
		{
			scale = sourceHeight * 1f / height;
		}
		else if (alignType == AlignType.LEFT_AND_RIGHT)
		{
			// The scaled height is at least 400 units or 40% of the parent height. For example, a
			// 1920x1080 parent and a 400-high panel give 1.08 and a total width of about 1777.8. A
			// 1000-wide Background leaves 388.9 for each side piece, centred at ±694.4 so each
			// abuts the Background. Children named Background, Left Side and Right Side must
			// exist, or dereferencing the Find result throws.
			scale = Mathf.Max (400, sourceHeight * 0.4f) / height;

			float totalWidth = sourceWidth / scale;

			GameObject background = transform.Find ("Background").gameObject;
			float backgroundWidth = background.GetComponent<RectTransform>().rect.width;
			float addedWidth = totalWidth - backgroundWidth;

			GameObject leftSide = background.transform.Find ("Left Side").gameObject;
			GameObject rightSide = background.transform.Find ("Right Side").gameObject;

			float halfAddedWidth = addedWidth / 2.0f;

			leftSide.GetComponent<RectTransform> ().sizeDelta = new Vector2 (halfAddedWidth, height);
			rightSide.GetComponent<RectTransform> ().sizeDelta = new Vector2 (halfAddedWidth, height);

			leftSide.transform.localPosition = new Vector3 (-(backgroundWidth + halfAddedWidth) * 0.5f, 0.0f, 0.0f);
			rightSide.transform.localPosition = new Vector3 ((backgroundWidth + halfAddedWidth) * 0.5f, 0.0f, 0.0f);
		} 
		else if (alignType == AlignType.STRETCH_HORIZONTALLY) 
		{
			scale = Mathf.Max (400, sourceHeight * 0.4f) / height;
			// Caps the scale so the panel's scaled width never exceeds the parent's width. The
			// Background is then widened to span the parent in unscaled units.
			scale = Mathf.Min (scale, sourceWidth / width);

			float totalWidth = sourceWidth / scale;

			GameObject background = transform.Find ("Background").gameObject;
			background.GetComponent<RectTransform> ().sizeDelta = new Vector2 (totalWidth, height);
		}
		else if (alignType == AlignType.MAIN_MENU) 
		{
			// In landscape the height-fit scale is multiplied by 1.5.
			if (Utils.IsLandscape())
				scale = sourceHeight * 1f / height * 1.5f;
			else 
				scale = sourceHeight * 1f / height;

			ScrollRect[] views = gameObject.GetComponentsInChildren<ScrollRect> ();
			foreach (ScrollRect scrollRect in views)
			{
				// Each scroll viewport's height becomes sourceHeight/scale, so after scaling it
				// spans exactly the parent's height.
				scrollRect.viewport.sizeDelta = new Vector2 (scrollRect.viewport.sizeDelta.x, sourceHeight / scale);
			}
		}
		else if (alignType == AlignType.BIRDPEDIA_INFORMATION) 
		{
			// Fills the parent's full width.
			scale = sourceWidth * 1f / width;
		}
		else if (alignType == AlignType.BIRD_REWARD) 
		{
			// Same 85% fit as CENTER.
			float scaleX = sourceWidth * 0.85f / width;
			float scaleY = sourceHeight * 0.85f / height;
			scale = Mathf.Min (scaleX, scaleY);
		}
		transform.localScale = Vector3.one * scale;
	}

	protected void SetGemMeterVisible(bool value = true)
	{
		// Does nothing if no GemMeterView was found when init ran.
		if (gemMeterView != null)
		{
			gemMeterView.SetVisible(value);
		}
	}

	protected void GemMeterExecutePendingAnimationIfAny()
	{
		// Looks the meter up again, since init may not have found one or may not have run.
		if (gemMeterView == null)
			gemMeterView = GameObject.FindObjectOfType<GemMeterView>();
		
		if (gemMeterView != null)
		{
			gemMeterView.ExecutePendingAnimationIfAny();
		}
	}

	protected override void OnDestroy()
	{
		// Pops only when this popup is on top; a popup destroyed out of order stays in the stack.
		if (popups != null && popups.Count > 0 && popups.Peek() == this)
		{
			popups.Pop();
		}
	}
}
