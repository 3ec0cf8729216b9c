/*
 * Honey view that plays a Spawn animation on creation. When destroyed, it starts a burst of
 * particles and hands over to the base destruction 0.1s later.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;

using Spine.Unity;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementHoneyView : ElementViewAbstract
{
	#region Inspector

	public SkeletonGraphic skeletonGraphic;
	public ParticleSystem psHoneyDestroy;

	#endregion

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		skeletonGraphic.AnimationState.SetAnimation(0, "Spawn", false);
	}

	public override void startDestroying()
	{
		psHoneyDestroy.Play();
		// Invoke looks the method up by this string, so the string must keep matching the method
		// name below.
		Invoke("Destroy", 0.1f);
	}

	private void Destroy() {
		base.startDestroying();
	}
}
