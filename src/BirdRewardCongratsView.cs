/*
 * Runs the bird reward popup. Show picks the reward item views whose tag is in the given list,
 * lays them out in a row, places the bird over the map bird's screen position, and starts the
 * shroud fade and the flight. MoveBirdToCenter flies the bird along a curve to the centre, waits,
 * then plays a Spine animation whose completion calls afterShow. afterShow slides the bird left
 * and pops in each reward, then the title and button, then the confetti. rewardItemViews is filled
 * by Show and read by the later steps, and Show relies on the map bird and canvas that Awake
 * caches.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;

public class BirdRewardCongratsView : PopupView 
{
	/// <summary>
	/// Pairs a reward tag with the view shown for it; Show matches strTag against the incoming tag
	/// list.
	/// </summary>
	[Serializable]
	public class RewardItem
	{
		public string strTag;
		public RewardItemView rewardItemView;
	}

	public GameObject gCongratsTitle;
	public SkeletonGraphic sgBird;
	public GameObject gButton;
	public Image iGlow;
	public ParticleSystem psRayStar;
	public ParticleSystem[] psConfettis;
	public List<RewardItem> listRewardItem;

	[Inject]
	public TutorialSubject tutorialSubject	{ get; set;}

	private MapBirdView mapBirdView;
	private RectTransform canvasTransform;
	private List<RewardItemView> rewardItemViews = new List<RewardItemView>();

	/// <summary>
	/// Centre of the reward row; halfDistanceBetweenItems is half the 300-unit gap between
	/// neighbouring items.
	/// </summary>
	private Vector3 posCenter			= new Vector3(0, 260);
	private int halfDistanceBetweenItems= 150;

	private float scaleDuration			= 0.25f;
	private float moveDuration			= 1;

	private int birdIndex	= 1;

	protected override void Awake()
	{
		base.Awake();
		mapBirdView = FindObjectOfType<MapBirdView>();
		canvasTransform = transform.parent.GetComponent<RectTransform> ();
	}

	public void SetBirdIndex(int birdIndex)
	{
		this.birdIndex = birdIndex;
		//Animation
		string skin = "bird "+this.birdIndex;
		// The skin name is "bird " plus the index, so index 2 selects "bird 2".
		sgBird.Skeleton.SetSkin(skin);
	}

	public void Show(List<string> listStr, List<string> listStrAmount)
	{
		// The bird starts shrunk by its parent, canvas and camera factors, and MoveBirdToCenter
		// then tweens it back up to scale 1.
		sgBird.transform.localScale = sgBird.transform.localScale / transform.localScale.x / canvasTransform.localScale.x / Camera.main.orthographicSize / 100;

		// A tag that appears twice in listStr adds the same view twice and keeps the later amount.
		// listStrAmount must have an entry at every matched index. Matched items start at scale
		// zero so afterShow can pop them in.
		for (int i = 0; i < listRewardItem.Count; i++) 
		{
			for (int j = 0; j < listStr.Count; j++) 
			{
				if (listRewardItem [i].strTag == listStr [j])
				{
					rewardItemViews.Add (listRewardItem [i].rewardItemView);
					listRewardItem [i].rewardItemView.SetAmountText (listStrAmount [j]);
					listRewardItem [i].rewardItemView.transform.localScale = Vector3.zero;
				}
			}
		}

		for (int i = 0; i < rewardItemViews.Count; i++) 
		{
			// x = 150 * (2(i+1) - n); with three items this gives -150, 150 and 450 from
			// posCenter.
			rewardItemViews [i].transform.localPosition = posCenter + new Vector3 (halfDistanceBetweenItems * ((i + 1) * 2 - rewardItemViews.Count), 0);
		}

		gButton.transform.localScale = Vector3.zero;

		// Projects the map bird's world position, with z forced to -10, to the screen. The result
		// is made relative to the screen centre and divided by the canvas scaler and the popup's
		// scale, so the flight starts where the map bird is.
		sgBird.transform.localPosition = (Camera.main.WorldToScreenPoint(new Vector3(mapBirdView.transform.position.x, mapBirdView.transform.position.y, -10)) - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f)) / MapCamera.canvasScaler / transform.localScale.x;
		iGlow.DOFade (1, 2);

		StartCoroutine(ShroudFadeIn());
		// The bird's final x is -150 * (n + 0.2), for example -480 with three items, which puts it
		// left of the first item.
		StartCoroutine (MoveBirdToCenter (-halfDistanceBetweenItems * (rewardItemViews.Count + 0.2f)));
	}

	private IEnumerator MoveBirdToCenter(float birdFinalPosX)
	{
		Vector3 startPos 		= sgBird.transform.localPosition;
		Vector3 controlPos 		= new Vector3(0, 500);
		Vector3 endPos 			= Vector3.zero;
		float startedTime  		= Time.time;

		sgBird.transform.DOScale (1, moveDuration);

		while(true)
		{
			// t is clamped so that it lands on exactly 1 and the t == 1 branch is sure to run.
			float t	= (Time.time - startedTime)/moveDuration;

			if (t >= 1.0f)
			{
				t = 1.0f;
			}
				
			sgBird.transform.localPosition = Utils.CalculateBezierPoint(startPos, controlPos, endPos, t);

			if(t == 1)
			{
				yield return new WaitForSeconds(0.5f);

				// Plays on track 0 without looping, so Complete fires once and afterShow runs
				// once.
				sgBird.AnimationState.SetAnimation (0, "animation no flying key no pause early shake", false).Complete += (a) => 
				{
					afterShow(birdFinalPosX);
				};

				yield break;
			}

			yield return null;
		}
	}

	private void afterShow(float birdFinalPosX)
	{
		psRayStar.gameObject.SetActive (true);
		sgBird.transform.DOLocalMoveX (birdFinalPosX, 1);

		for (int i = 0; i < rewardItemViews.Count; i++) 
		{
			// Each delay is 1 + i * 0.25, so three items pop at 1, 1.25 and 1.5 s, and the title
			// and button follow at 1.75 s.
			DOTween.Sequence ().SetDelay (1 + i * scaleDuration).Append(rewardItemViews[i].transform.DOScale (1, scaleDuration).SetEase(Ease.OutBack));
		}

		DOTween.Sequence ().SetDelay (1 + rewardItemViews.Count * scaleDuration).Append(gCongratsTitle.transform.DOScale (1, scaleDuration).SetEase(Ease.OutBack));
		DOTween.Sequence ().SetDelay (1 + rewardItemViews.Count * scaleDuration).Append(gButton.transform.DOScale (1, scaleDuration).SetEase(Ease.OutBack));

		StartCoroutine (PlayConfettis(rewardItemViews.Count * 0.25f));
	}

	private IEnumerator PlayConfettis(float delay)
	{
		// Needs at least three confetti systems. With three items the first one fires at 1.5 s and
		// the next two follow 0.5 s apart.
		yield return new WaitForSeconds (0.75f + delay);

		psConfettis [0].gameObject.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		psConfettis [1].gameObject.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		psConfettis [2].gameObject.SetActive (true);
		yield return new WaitForSeconds (0.25f);
	}

	protected override IEnumerator ShroudFadeIn(TweenCallback callBack = null)
	{
		float finalOpacity			= 0.75f;
		float startedTime 			= Time.time;

		this.gShroud.SetActive(true);
		Image image					= this.gShroud.GetComponent<Image>();

		while(true)
		{
			float delta = Time.time - startedTime;
			if(delta >= moveDuration) 
			{
				image.color 		= new Color(0, 0, 0, finalOpacity);
				if(callBack != null){callBack();}

				yield break;
			}
			else
			{
				// Alpha rises linearly to 0.75 over moveDuration; at 0.5 s it is 0.375.
				image.color 		= new Color(0, 0, 0, delta*(1/moveDuration)* finalOpacity);
			}

			yield return null;
		}
	}

	protected override IEnumerator ShroudFadeOut(TweenCallback callBack)
	{
		float startingOpacity 		= 0.75f;
		float startedTime 			= Time.time;

		this.gShroud.SetActive(true);
		Image image					= this.gShroud.GetComponent<Image>();

		while(true)
		{
			if((Time.time - startedTime) >= 0.25f) 
			{
				if(callBack != null){callBack();}
				yield break;
			}
			else
			{
				float delta = Time.time - startedTime;
				// Alpha falls from 0.75 to 0 over 0.25 s; at 0.1 s it is 0.45. The callback runs
				// once that time has passed.
				image.color 			= new Color(0, 0, 0, ((0.25f - delta) * 4)*startingOpacity);
			}

			yield return null;
		}
	}

	public override void OnCancel(TweenCallback callback)
	{
		// Flushes any pending gem meter animation, stops the rays and resets the tutorial state
		// before the base popup closes.
		GemMeterExecutePendingAnimationIfAny();
		psRayStar.gameObject.SetActive (false);
		tutorialSubject.SetState (TutorialSubject.State.NONE);
		base.OnCancel(callback);
	}
}
