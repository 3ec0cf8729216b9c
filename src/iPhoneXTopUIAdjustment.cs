/*
 * Moves this object by yAdjustment on local y once, at Start, when the iPhoneX check returns true.
 */
using UnityEngine;

public class iPhoneXTopUIAdjustment : MonoBehaviour {
	public float yAdjustment = -40.0f;

	void Start() {
		if (iPhoneX()) {
			transform.localPosition += new Vector3(0.0f, yAdjustment, 0.0f);
		}
	}

	bool iPhoneX() {
		return false;
	}
}
