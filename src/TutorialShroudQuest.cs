/*
 * A tutorial overlay whose hint can be moved to a given x. Dismiss destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialShroudQuest : MonoBehaviour {

	public GameObject gHint;

	public void UpdateHintPosition(float x) {
		gHint.transform.position = new Vector3(x, gHint.transform.position.y, gHint.transform.position.z);
	}

	public void Dismiss() {
		Destroy(gameObject);
	}
}
