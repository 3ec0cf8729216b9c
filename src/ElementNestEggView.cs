/*
 * Nest egg view with no members of its own; it uses ElementViewAbstract unchanged.
 */
using TMPro;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.framework.impl;

using Spine.Unity;

public sealed class ElementNestEggView : ElementViewAbstract
{
}
