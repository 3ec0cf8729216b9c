/*
 * Runs the birdpedia panel, which slides in from the left of the map by panning the map camera,
 * then slides out by panning back and destroying itself. Icons are refreshed from the player's
 * birds and rewards when the panel opens, and again 0.5 s after each level-progress change. Pages
 * flip with a cross-fade while an input blocker stops further clicks. The prev and next buttons
 * are hidden at the first and last page, which keeps currentPage inside gPages.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BirdpediaView : PopupView, ObserverInterface
{
	/// <summary>
	/// Static so BirdIconView can set the selected bird before the detail popup is opened.
	/// </summary>
	public static BirdData birdData;
	
	public BirdIconView[] birdIconViews;
	public GameObject[] gPages;
	public GameObject gButtonPrevPage;
	public GameObject gButtonNextPage;
	public GameObject gInputBlocker;

	private const float fadeDuration = 0.2f;
	
	private bool needToAnimatePlayerMarkerAfter = false;
	private int currentPage = 0;

	[Inject]
	public PlayerLevelProgress playerLevelProgress { get; set; }

	[Inject]
	public TutorialSubject tutorialSubject { get; set; }

	protected override void Start()
	{
		base.Start();
		
		// Attached here and detached in OnDestroy, so progress notifications stop once the panel
		// is destroyed.
		playerLevelProgress.Attach(this);
		UpdatePageButtons();
	}

	protected override void OnDestroy()
	{
		playerLevelProgress.Detach(this);
		
		base.OnDestroy();
	}

	public void Show(IPlayer player)
	{		
		UpdateBirdpedia();
		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;

		float scale = transform.localScale.x;
		
		RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();
		float parentWidth = parentRectTransform.rect.width;
		float parentHeight = parentRectTransform.rect.height;

		// Places the panel just beyond the parent's left edge, with 50 units of margin. For
		// example, with a 1000-wide parent, a 400-wide panel and scale 1, x = -500 - 225 = -725.
		transform.localPosition = new Vector3(-parentWidth * 0.5f - (width + 50) * scale * 0.5f, 0, 0);
				
		StartCoroutine(SlideIn(player));
	}

	public IEnumerator SlideIn(IPlayer player)
	{
		state = State.BUSY;
		
		MapCamera mapCamera = Camera.main.GetComponent<MapCamera>();		
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		RectTransform canvasRectTransform = mapCamera.canvas.GetComponent<RectTransform>();
		// Repeats the offset used in Show, measured against the map canvas width. With the numbers
		// above, ratio = (500 + 225) / 1000 = 0.725.
		float ratio = (canvasRectTransform.rect.width * 0.5f + (rectTransform.rect.width + 50) * 0.5f * rectTransform.transform.localScale.x) / canvasRectTransform.rect.width;
		// Converts the canvas width to world units, using orthographicSize (half the view height)
		// over canvas height as world units per canvas unit.
		float cameraWorldWidth = (Camera.main.orthographicSize / canvasRectTransform.rect.height) * canvasRectTransform.rect.width * 2;
		Vector3 cameraOffset = new Vector3(-cameraWorldWidth * ratio, 0, 0);
		
		// The state stays BUSY until the pan coroutine finishes.
		yield return StartCoroutine(mapCamera.PanTo(mapCamera.transform.position + cameraOffset));
		
		state = State.OPEN;
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		// Other subjects and other progress states are ignored. The 0.5 s delay lets the refresh
		// follow the change rather than coincide with it.
		if (theChangedSubject == playerLevelProgress && playerLevelProgress.GetState() == PlayerLevelProgress.State.CHANGE)
		{
			StartCoroutine(UpdateBirdpediaAfterDelay());
		}
	}

	private IEnumerator UpdateBirdpediaAfterDelay()
	{
		yield return new WaitForSeconds(0.5f);

		UpdateBirdpedia();
	}
	
	[Inject]
	public IPlayer player { get; set; }

	private void UpdateBirdpedia()
	{

		// Every page is activated first, so icon views on hidden pages have been awakened by Unity
		// before SetBird runs on them.
		for (int i = 0; i < gPages.Length; i++)
		{
			gPages[i].SetActive(true);			
		}
		
		// The bird list must have at least as many entries as there are icon views. Each icon is
		// unlocked only when the player has received that bird's reward.
		List<Bird> birds = player.GetBirds();
		for (int i = 0; i < birdIconViews.Length; i++)
		{
			birdIconViews[i].SetBird(birds[i].Data);

			if (player.DidReceiveBirdReward(birds[i].Data.index))
			{				
				birdIconViews[i].Unlocked();
			}
			else
			{
				birdIconViews[i].Locked();
			}
		}
		
		// Afterwards only the current page is left active.
		for (int i = 0; i < gPages.Length; i++)
		{
			if (i == currentPage)
			{
				gPages[i].SetActive(true);
			}				
			else
			{
				gPages[i].SetActive(false);
			}			
		}
	}

	/// <summary>
	/// Closes by panning the camera back through SlideOut rather than by the base hide.
	/// </summary>
	public override void Hide(TweenCallback callback = null)
	{
		StartCoroutine(SlideOut());
	}

	public IEnumerator SlideOut()
	{
		state = State.BUSY;
		
		MapCamera mapCamera = Camera.main.GetComponent<MapCamera>();
		yield return StartCoroutine(mapCamera.PanBack());
		
		state = State.CLOSED;
		// Destroy takes effect after the current frame step, so the lines below still run.
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();

		{
			if (needToAnimatePlayerMarkerAfter)
			{
				// Setting the tutorial state notifies that subject's observers.
				tutorialSubject.SetState(TutorialSubject.State.NONE);
			}
		}
	}

	public override void AdjustLayout()
	{
		RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();
		float parentWidth = parentRectTransform.rect.width;
		float parentHeight = parentRectTransform.rect.height;

		float width = GetComponent<RectTransform>().rect.width;
		float height = GetComponent<RectTransform>().rect.height;

		float ratio = 1;
		// Scales the panel so its height fills the parent's height. For example, a 1200-high panel
		// in a 1080-high parent gets scale 0.9.
		ratio = (parentHeight * 1) / height;		
		
		transform.localScale = Vector3.one * ratio;
		transform.localPosition = new Vector3(0, 0, 0);
	}

	public void OnPrevPageClicked()
	{
		// The blocker stays up for 0.4 s, covering the 0.2 s fade-out and the roughly 0.2 s
		// fade-in, so a second click cannot start an overlapping flip.
		gInputBlocker.SetActive(true);
		
		Image[] images = gPages[currentPage].GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			// Each fade ends 0.01 s before the 0.2 s callback below swaps pages.
			image.DOFade(0f, fadeDuration - 0.01f);
		}

		TextMeshProUGUI[] texts = gPages[currentPage].GetComponentsInChildren<TextMeshProUGUI>();
		foreach (TextMeshProUGUI text in texts)
		{
			text.DOFade(0f, fadeDuration - 0.01f);
		}
		
		DOTween.Sequence().SetDelay(fadeDuration).AppendCallback(() =>
		{
			gPages[currentPage].SetActive(false);
			// The prev button is hidden on page 0, so this decrement stays in range.
			currentPage--;
			gPages[currentPage].SetActive(true);
			
			Image[] images1 = gPages[currentPage].GetComponentsInChildren<Image>();
			foreach (Image image1 in images1)
			{
				// Images on the incoming page are set to zero alpha before fading in, so they
				// appear gradually instead of popping in.
				image1.color = new Color(image1.color.r, image1.color.g, image1.color.b, 0);
				image1.DOFade(1f, fadeDuration - 0.01f);
			}
			TextMeshProUGUI[] texts1 = gPages[currentPage].GetComponentsInChildren<TextMeshProUGUI>();
			foreach (TextMeshProUGUI text1 in texts1)
			{
				text1.DOFade(1f, fadeDuration - 0.01f);
			}

			UpdatePageButtons();
		});
		
		
		DOTween.Sequence().SetDelay(0.4f).AppendCallback(() => { gInputBlocker.SetActive(false); });
	}

	public void OnNextPageClicked()
	{
		gInputBlocker.SetActive(true);
		
		Image[] images = gPages[currentPage].GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			image.DOFade(0f, fadeDuration - 0.01f);
		}
		
		TextMeshProUGUI[] texts = gPages[currentPage].GetComponentsInChildren<TextMeshProUGUI>();
		foreach (TextMeshProUGUI text in texts)
		{
			text.DOFade(0f, fadeDuration - 0.01f);
		}
		
		DOTween.Sequence().SetDelay(fadeDuration).AppendCallback(() =>
		{
			gPages[currentPage].SetActive(false);
			// The next button is hidden on the last page, so this increment stays in range.
			currentPage++;
			gPages[currentPage].SetActive(true);
			
			Image[] images1 = gPages[currentPage].GetComponentsInChildren<Image>();
			foreach (Image image1 in images1)
			{
				image1.color = new Color(image1.color.r, image1.color.g, image1.color.b, 0);
				image1.DOFade(1f, fadeDuration - 0.01f);
			}
			TextMeshProUGUI[] texts1 = gPages[currentPage].GetComponentsInChildren<TextMeshProUGUI>();
			foreach (TextMeshProUGUI text1 in texts1)
			{
				text1.DOFade(1f, fadeDuration - 0.01f);
			}

			UpdatePageButtons();
		});

		DOTween.Sequence().SetDelay(0.4f).AppendCallback(() => { gInputBlocker.SetActive(false); });
	}

	/// <summary>
	/// Changes a button only when its active state differs. With three pages, page 0 hides prev and
	/// shows next, and page 2 shows prev and hides next.
	/// </summary>
	public void UpdatePageButtons()
	{
		if (currentPage > 0)
		{
			if (!gButtonPrevPage.activeSelf)
			{
				gButtonPrevPage.SetActive(true);				
			}
		}	
		else
		{
			if (gButtonPrevPage.activeSelf)
			{
				gButtonPrevPage.SetActive(false);
			}
		}

		if (currentPage < gPages.Length - 1)
		{
			if (!gButtonNextPage.activeSelf)
			{
				gButtonNextPage.SetActive(true);
			}
		}
		else
		{
			if (gButtonNextPage.activeSelf)
			{
				gButtonNextPage.SetActive(false);
			}
		}
	}
}
