/*
 * Map view that exposes one Content GameObject reference.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class MapView : View
{
	public GameObject Content;
}
