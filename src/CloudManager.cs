/*
 * Has no behavior of its own; MapCamera repositions its transform when dismissing an island.
 */
using UnityEngine;
using DG.Tweening;

public class CloudManager : MonoBehaviour {
	
}
