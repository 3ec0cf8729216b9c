using UnityEngine;

public class HunterMarker : MonoBehaviour {
	public enum State {
		IDLE,
		MOVING
	}

	public SpriteRenderer sprFace;
	public SpriteRenderer sprFrame;
	public Vector3 offset = new Vector3(0, 2, 0);

	State state;

	Vector3 originPos;
	float startedTime;

	void Start() {
		// Record original position
		SetOriginalPosition(transform.position);
	}

	/// <summary>
	/// Sets the world position from the given value; Start passes the current world position.
	/// </summary>
	public void SetOriginalPosition(Vector3 pos) {
		originPos = pos;
		transform.position = pos;
		startedTime = Time.time;
	}

	public void SetState(State s) {
		state = s;
		if (s == State.MOVING) {
			startedTime = Time.time;
		}
	}
	
	void Update() {
		if (state == State.IDLE) {
			// The bob amplitude is 0.04 world units with a period of 2π seconds, measured from the
			// last reset.
			transform.position = originPos + new Vector3(0, 0.04f * Mathf.Sin(Time.time - startedTime), 0);
		}
	}
}
