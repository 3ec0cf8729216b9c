/*
 * Geyser view that, whenever the model reports a change, maps the charge value to particle effects
 * and to a hit-then-idle Spine animation on track 0. Charge values other than 0, 1 and 2 change
 * nothing.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;

using Spine;

using Spine.Unity;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementGeyserView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] SkeletonGraphic skeletonGraphic;
	[SerializeField] ParticleSystem psFewer;
	[SerializeField] ParticleSystem psMore;
	[SerializeField] ParticleSystem psSmoke;

	#endregion

	public override void onChanged(ElementData elementData)
	{
		ResetView(elementData);

		base.onChanged(elementData);
	}

	void ResetView(ElementData elementData)
	{
		if (elementData.charge == 2)
		{
			Sequence s = DOTween.Sequence();
			// The delay lets psMore start partway through the hit. Clearing track 2 stops the
			// looping fade that was set when the charge reached 0.
			s.SetDelay(0.75f).AppendCallback(() => {
				psMore.Play();
				skeletonGraphic.AnimationState.ClearTrack(2);
			});
			psSmoke.Stop();
			skeletonGraphic.AnimationState.SetAnimation(0, "3 Hit", false).Complete += (TrackEntry a) => {
				skeletonGraphic.AnimationState.SetAnimation(0, "1 Idle", true);
			};
		}
		else if (elementData.charge == 1)
		{
			psFewer.Play();
			psSmoke.Stop();
			skeletonGraphic.AnimationState.SetAnimation(0, "1 Hit", false).Complete += (TrackEntry a) => {
				skeletonGraphic.AnimationState.SetAnimation(0, "2 Idle", true);
			};
		}
		else if (elementData.charge == 0)
		{
			psMore.Play();
			psSmoke.Play();
			skeletonGraphic.AnimationState.SetAnimation(0, "2 Hit", false).Complete += (TrackEntry a) => {
				skeletonGraphic.AnimationState.SetAnimation(0, "3 Idle", true);
				// Track 2 plays on top of track 0, so the fade loops over the idle.
				skeletonGraphic.AnimationState.SetAnimation(2, "3 Fade", true);
			};
		}
	}
}
