/*
 * Shows a full-screen loading overlay (backdrop, hint picture, spinning ring), fades it in, and
 * fades it out while star objects pop in and fly to target positions. Its static fields outlive
 * any single instance: the chosen hint index and the ring angle are restored by UpdateSprite in
 * Start, so a new overlay continues where the last one stopped. The star arrays hold three entries
 * each and are read only by RoutineHide. DisableStars clears only the enable flags.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System.Collections;
using DG.Tweening;

public class LoadingView : View
{
	public Image backDropImage;
	public Image hintImage;
	public Image loadingRingImage;
	public GameObject[] gStars;
	public ParticleSystem[] psStars;
	public Sprite[] sprites;
	private RectTransform rectTransform;

	/// <summary>
	/// Index into sprites. It is shared by every instance, so it must stay below the sprites length
	/// of whichever view reads it.
	/// </summary>
	public static int whichSprite = 0;
	/// <summary>
	/// Written by Update every frame and applied in UpdateSprite, so a newly started overlay's ring
	/// starts at the last saved angle.
	/// </summary>
	public static float ringZRotation = 0f;
	public static Vector3[] starPositions = new Vector3[3];
	public static Quaternion[] starRotations = new Quaternion[3];
	public static Vector3[] starScales = new Vector3[3];
	public static bool[] starEnables = new bool[3];
	public static Vector3[] targetLevelIconPositions = new Vector3[3];

	protected override void Awake()
	{
		base.Awake();
		rectTransform = loadingRingImage.GetComponent<RectTransform>();
	}

	protected override void Start()
	{
		base.Start();
		UpdateSprite();
	}

	public void ChangeHintSprite()
	{
		// Random.Range with int arguments excludes the upper bound, so a 4-sprite array yields 0
		// to 3.
		whichSprite = Random.Range(0, sprites.Length);
		UpdateSprite();
	}

	public void UpdateSprite()
	{
		hintImage.sprite = sprites[whichSprite];
		hintImage.SetNativeSize();
		// Scales the native pixel size to 30%, so a 500x400 sprite ends up 150x120.
		hintImage.rectTransform.sizeDelta *= 0.3f;
		loadingRingImage.transform.eulerAngles = new Vector3(0, 0, ringZRotation);
	}

	public void Show()
	{
		StartCoroutine(RoutineShow());
	}

	IEnumerator RoutineShow()
	{
		backDropImage.gameObject.SetActive(true);
		hintImage.gameObject.SetActive(true);
		loadingRingImage.gameObject.SetActive(true);

		// Alpha rises linearly over 0.25 s; for example, at 0.1 s it is 0.4. The final branch pins
		// it at exactly 1 so no fraction is left from the last frame.
		float startedTime = Time.time;
		while (true)
		{
			float delta = Time.time - startedTime;
			if (delta >= 0.25f)
			{
				backDropImage.color = new Color(1, 1, 1, 1f);
				hintImage.color = new Color(1, 1, 1, 1f);
				loadingRingImage.color = new Color(1, 1, 1, 1f);
				break;
			}
			else
			{
				backDropImage.color = new Color(1, 1, 1, delta / 0.25f);
				hintImage.color = new Color(1, 1, 1, delta / 0.25f);
				loadingRingImage.color = new Color(1, 1, 1, delta / 0.25f);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void Hide()
	{
		StartCoroutine(RoutineHide());
	}

	IEnumerator RoutineHide()
	{
		if (gStars != null)
		{
			// gStars may hold at most three objects, because each index also reads the 3-slot
			// static arrays.
			for (int a = 0; a < gStars.Length; a++)
			{
				GameObject theStar = gStars[a];
				theStar.transform.localScale = Vector3.zero;
				theStar.transform.localRotation = starRotations[a];
				// Each star starts at zero scale, 200 units above its saved position (230 for the
				// middle star), and is activated only if its flag is set.
				theStar.transform.localPosition = starPositions[a] + new Vector3(0, a == 1 ? 230 : 200, 0);
				theStar.SetActive(starEnables[a]);

				// Declared inside the loop, so each lambda captures its own star and target rather
				// than the last iteration's values.
				Vector3 targetPos = targetLevelIconPositions[a];

				// Delays are 0.5, 0.7 and 0.9 s. Each star grows to its saved scale in 0.2 s,
				// waits 0.4 s, then moves to the target in world space while shrinking to zero,
				// and is deactivated at the end.
				DOTween.Sequence().SetDelay(0.5f + a * 0.2f)
				.Append(theStar.transform.DOScale(starScales[a], 0.2f).SetEase(Ease.OutBack))
				.AppendCallback(() =>
				{
					DOTween.Sequence().SetDelay(0.4f)
					.Append(theStar.transform.DOMove(targetPos, 0.2f).SetEase(Ease.InSine))
					.Join(theStar.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InSine))
					.AppendCallback(() => theStar.SetActive(false));
				});
			}
		}

		float startedTime = Time.time;
		backDropImage.gameObject.SetActive(true);
		hintImage.gameObject.SetActive(true);
		loadingRingImage.gameObject.SetActive(true);

		// The overlay fades out over 0.4 s; for example, at 0.1 s alpha is 0.75. It is then forced
		// to 0 and all three images are deactivated.
		while (true)
		{
			float delta = Time.time - startedTime;
			if (delta >= 0.4f)
			{
				backDropImage.color = new Color(1, 1, 1, 0f);
				hintImage.color = new Color(1, 1, 1, 0f);
				loadingRingImage.color = new Color(1, 1, 1, 0f);
				backDropImage.gameObject.SetActive(false);
				hintImage.gameObject.SetActive(false);
				loadingRingImage.gameObject.SetActive(false);
				break;
			}
			else
			{
				float t = Time.time - startedTime;
				backDropImage.color = new Color(1, 1, 1, 1f - t / 0.4f);
				hintImage.color = new Color(1, 1, 1, 1f - t / 0.4f);
				loadingRingImage.color = new Color(1, 1, 1, 1f - t / 0.4f);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	void Update()
	{
		// Turns clockwise at 50 degrees per second, scaled by frame time.
		rectTransform.Rotate(new Vector3(0, 0, -50 * Time.deltaTime));
		ringZRotation = loadingRingImage.transform.eulerAngles.z;
	}

	public static void DisableStars()
	{
		for (int a = 0; a < starEnables.Length; a++)
		{
			starEnables[a] = false;
		}
	}
}
