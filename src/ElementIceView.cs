/*
 * Ice view that spawns a snow-destroy particle prefab, loaded from Resources, at its own local
 * position under the same parent, then runs the base class's destruction.
 */
using System.IO;

using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementIceView : ElementRetainAbstractView
{
	public override void startDestroying()
	{
		GameObject particlePrefab = Resources.Load<GameObject>(Path.Combine("prefab", "snow-destroy"));
		GameObject particle = GameObject.Instantiate(particlePrefab, transform.parent);
		particle.transform.localPosition = transform.localPosition;
		base.startDestroying();
	}
}
