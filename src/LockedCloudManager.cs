/*
 * Holds an array of clouds with no behavior; MapCamera moves its transform.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

public class LockedCloudManager : MonoBehaviour {
	public Cloud[] clouds;
}
