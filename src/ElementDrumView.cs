/*
 * Drum view that, when its element is collected, plays the hit animation and sends a floating
 * music note to the goal. It also moves its Spine skeleton under the water cover mask and back
 * again.
 */
using System;
using System.IO;

using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using Spine.Unity;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementDrumView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] SkeletonGraphic skeletonGraphic;
	[SerializeField] Sprite[] sprNotes;

	#endregion

	#region Injects

	[Inject] public ElementSpriteProvider elementSpriteProvider { get; set; }

	#endregion

	public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
	{
		skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);

		GameObject gNotePrefab = Resources.Load<GameObject>(Path.Combine("prefab", "drum-note"));
		GameObject gNote = GameObject.Instantiate(gNotePrefab, transform.parent);
		gNote.transform.localPosition = transform.localPosition;
		// The local position is copied first, then raised half a world unit, so the note appears
		// just above the drum.
		gNote.transform.position = gNote.transform.position + new Vector3(0, 0.5f);
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Length-1.
		gNote.GetComponent<Image>().sprite = sprNotes[UnityEngine.Random.Range(0, sprNotes.Length)];
		gNote.transform.localScale = Vector3.zero;
		Sequence s = DOTween.Sequence();
		// The note rises for 0.5s while growing from zero to full scale in the first 0.25s; only
		// then does the callback start its flight.
		s.Append(gNote.transform.DOMoveY(gNote.transform.position.y + 0.5f, 0.5f)).Join(gNote.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack)).AppendCallback(()=>{
			StartCoroutine(FlyToObjectAfterBeingCollected(gNote, goalView, goalData, BezierType.QUADRATIC, ViewConstant.DJEMBE_DRUM_NOTE_FLY_TO_GOAL_DURATION, ()=>{
				Destroy(gNote);
			}));
			// The model is told the action is finished as soon as the flight starts, not when the
			// note arrives; the note destroys itself on arrival.
			modelInterface.elementActionFinish(this.Token);
		});
	}

	protected override void showWaterCover()
	{
		base.showWaterCover();

		if (WaterCoverMask != null)
		{
			skeletonGraphic.transform.SetParent(WaterCoverMask.transform);
			skeletonGraphic.transform.SetAsFirstSibling();
		}
	}

	protected override void hideWaterCover()
	{
		base.hideWaterCover();

		if (WaterCoverMask != null)
		{
			skeletonGraphic.transform.SetParent(transform);
			skeletonGraphic.transform.SetAsFirstSibling();
		}
	}
}
