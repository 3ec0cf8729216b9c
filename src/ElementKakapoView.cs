/*
 * Kakapo view that skins its Spine skeleton by the element's colour and plays Move then Idle Still
 * when it starts moving. While idle, it answers a tap or a refused swap with a Flap Tap. Its
 * skeleton moves under the water cover mask while that cover shows. On destruction it flies off in
 * four chained 0.5s arcs on its own sorting canvas, then reports that destruction has finished.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;

using Spine;

using Spine.Unity;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementKakapoView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] SkeletonGraphic skeletonGraphic;

	#endregion

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		SetColor((ElementKakapo.Color) elementData.color);
	}

	void SetColor(ElementKakapo.Color color) {
		// BLUE and TEAL have their own skins; every other colour value gets Magenta.
		if(color == ElementKakapo.Color.BLUE) {
			skeletonGraphic.Skeleton.SetSkin("Blue");
		} else if(color == ElementKakapo.Color.TEAL) {
			skeletonGraphic.Skeleton.SetSkin("Teal");
		} else {
			skeletonGraphic.Skeleton.SetSkin("Magenta");
		}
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

	protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
	{
		base.OnBeginMoving(sequence, isWaterTrack);

		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.SetAnimation(0, "Move", false).Complete += (TrackEntry a) => {
			skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
		};
		// As the last sibling it draws above neighbouring elements during the move.
		gameObject.transform.SetAsLastSibling();
	}

	public override void OnSelectedSpecial()
	{
		// Reacts only while idle, so a tap does not cut off Move; GetCurrent returns null if track
		// 0 is empty, which this check guards.
		if (skeletonGraphic.AnimationState.GetCurrent(0) != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "Idle Still")
		{
			skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += (TrackEntry a) => {
				skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
			};
		}
	}

	public override void OnSwapRefusedSpecial()
	{
		// Same idle check and Flap Tap as OnSelectedSpecial.
		if (skeletonGraphic.AnimationState.GetCurrent(0) != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "Idle Still")
		{
			skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += (TrackEntry a) => {
				skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
			};
		}
	}

	public override void startDestroying()
	{
		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.SetAnimation(0, "Move", true);
		// The added canvas, with sorting order 5, lifts the bird above other UI while it flies; it
		// is destroyed once the flight ends.
		Canvas canvas = skeletonGraphic.gameObject.AddComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingOrder = 5;
		ShadowImage.SetActive(false);
		// Horizontal travel is 15% of the screen height, toward the centre: negative when x is
		// zero or more, positive otherwise.
		float flyingDistanceX = Screen.height * (transform.localPosition.x >= 0 ? -0.15f : 0.15f);
		float flyingDistanceY = Screen.height * 0.2f;
		Sequence s = DOTween.Sequence();
		// Each leg reads the current position. So x moves by +half, +half, -half and -half of the
		// distance and ends where it began, while y climbs 0.25+0.25+0.35+0.35 = 1.2 times the
		// vertical distance. For example, a screen height of 1000 and x = 100 give x steps of -75,
		// -75, +75 and +75, and a total rise of 240 over 2 seconds.
		s.Append(transform.DOLocalMoveX(transform.localPosition.x + (flyingDistanceX * 0.5f), 0.5f).SetEase(Ease.InSine))
		.Join(transform.DOLocalMoveY(transform.localPosition.y + (flyingDistanceY * 0.25f), 0.5f).SetEase(Ease.OutSine))
		.AppendCallback(()=>{
			DOTween.Sequence()
			.Append(transform.DOLocalMoveX(transform.localPosition.x + (flyingDistanceX * 0.5f), 0.5f).SetEase(Ease.OutSine))
			.Join(transform.DOLocalMoveY(transform.localPosition.y + (flyingDistanceY * 0.25f), 0.5f).SetEase(Ease.InSine))
			.AppendCallback(() => {
				DOTween.Sequence()
				.Append(transform.DOLocalMoveX(transform.localPosition.x - (flyingDistanceX * 0.5f), 0.5f).SetEase(Ease.InSine))
				.Join(transform.DOLocalMoveY(transform.localPosition.y + (flyingDistanceY * 0.35f), 0.5f).SetEase(Ease.OutSine))
				.AppendCallback(() => {
					DOTween.Sequence()
					.Append(transform.DOLocalMoveX(transform.localPosition.x - (flyingDistanceX * 0.5f), 0.5f).SetEase(Ease.OutSine))
					.Join(transform.DOLocalMoveY(transform.localPosition.y + (flyingDistanceY * 0.35f), 0.5f).SetEase(Ease.InSine))
					.AppendCallback(() => {
						Destroy(canvas);
						onFinishDestroying();
					});
				});
			});
		});
	}
}
