/*
 * Drives the world-map camera: coroutines glide and zoom it between islands, and Update pans it by
 * touch or mouse drag, zooms it by pinch or arrow keys, and applies decaying inertia after
 * release. Drag and island moves clamp the position to a square around cameraCenterPos; ShowIsland
 * sets that center along with currentMapNumber, which picks the zoom limits. Drags and glides
 * report each new position to the ocean manager so the tiles follow. While busy is set or the
 * pointer is over UI, Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class MapCamera : MainCamera {
	public static float canvasScaler = 1f;
    
	public OceanManager om;
	public CloudManager cm;
	public LockedCloudManager lcm;
	public TextMeshProUGUI txtDebug;

	/// <summary>
	/// Holds the previous frame's touch count, used to detect a switch between pinch and drag.
	/// </summary>
	int prevTouchCount = 0;

	public Vector3 cameraCenterPos = Vector3.zero;
	MapNumber currentMapNumber;

	/// <summary>
	/// Infinity marks that no touch position has been recorded yet.
	/// </summary>
	Vector2 tOnePrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
	Vector2 tTwoPrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
	Vector2 tOnePrevPrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
	/// <summary>
	/// Holds the durations of the last two drag frames, which turn the last two moves into a
	/// release speed.
	/// </summary>
	float[] deltaTimes = new float[] {0.2f, 0.2f};
	/// <summary>
	/// prevX and prevY hold the cursor's offset from the camera during a mouse drag, and infinity
	/// means no drag is in progress.
	/// </summary>
	float prevX = Mathf.Infinity;
	float prevY = Mathf.Infinity;

	float duration = 0.8f;
	Vector2 inertia = Vector2.zero;

	void Awake()
	{
		// The scale factor is read before the switch to world space, so it is the value from the
		// canvas's earlier render mode.
		canvasScaler = canvas.scaleFactor;
		canvas.renderMode = RenderMode.WorldSpace;
	}

	public void SetPositionWithClamping(Vector3 pos)
	{
		pos = ClampMapCamera(pos);
		SetPosition(pos);
	}

	public IEnumerator DismissIsland(IPlayer player)
	{
		float startedTime = Time.time;
		Vector3 startedPos = transform.position;
		// The x is 40 times the sum of both map numbers minus two, so numbers summing to 4 give x
		// 80; the glide ends there at maximum zoom, and the cloud manager is placed at that point
		// first.
		Vector3 targetPos = new Vector3(40.0f * ((int)player.PrevMapNumber + (int)player.MapNumber - 2), 0.0f, ViewConstant.MAP_CAMERA_Z_DEPTH);
		float startedCameraSize = Camera.main.orthographicSize;
		cm.transform.position = targetPos;
		while (true)
		{
			float t = Time.time - startedTime;
			// Clamping t to duration makes the last frame land exactly on the target and end the
			// loop.
			if (t > duration)
			{
				t = duration;
			}
			SetPosition(Vector3.Lerp(startedPos, targetPos, t / duration));
			SetSize(Mathf.Lerp(startedCameraSize, ViewConstant.MAP_CAMERA_MAX_SIZE, t / duration));
			om.CameraPositionChanged(transform.position);
			if (t == duration)
			{
				break;
			}
			yield return null;
		}
	}

	public IEnumerator ShowIsland(IPlayer player, GameObject gIsland)
	{
		float startedTime = Time.time;
		Vector3 startedPos = transform.position;
		Vector3 targetPos = new Vector3(ViewConstant.ISLAND_DISTANCE * ((int)player.MapNumber - 1), 0.0f, ViewConstant.MAP_CAMERA_Z_DEPTH);
		// These are set before any clamping below, because ClampMapCamera centers its bounds on
		// cameraCenterPos and currentMapNumber picks the zoom sizes.
		cameraCenterPos = targetPos;
		currentMapNumber = player.MapNumber;
		float startedCameraSize = Camera.main.orthographicSize;
		float targetCameraSize = GetCameraRegSize();
		inertia = Vector3.zero;
		// The locked clouds cover the island while fewer levels are scored than its starting level
		// minus one; otherwise they are moved off to y 100.
		if(player.GetScoreList().Count < player.GetIslands()[(int)player.MapNumber - 1].StartingLevel - 1)
		{
			lcm.transform.position = targetPos;
		}
		else
		{
			lcm.transform.position = new Vector3(0f, 100f);
		}

		LevelIconView[] levelIconViews = gIsland.GetComponentsInChildren<LevelIconView>();
		foreach(LevelIconView levelIconView in levelIconViews)
		{
			// If the player's current level is on this island, the glide ends on that icon, raised
			// by 15 percent of the current size and clamped, at the closest zoom.
			if((LevelNumber)levelIconView.levelNumber == player.LevelNumber)
			{
				targetPos = ClampMapCamera(new Vector3(levelIconView.transform.position.x, levelIconView.transform.position.y + Camera.main.orthographicSize * 0.15f, ViewConstant.MAP_CAMERA_Z_DEPTH));
				targetCameraSize = GetCameraMinSize();
				break;
			}
		}
		while (true)
		{
			float t = Time.time - startedTime;
			if (t > duration)
			{
				t = duration;
			}
			SetPosition(Vector3.Lerp(startedPos, targetPos, t / duration));
			SetSize(Mathf.Lerp(startedCameraSize, targetCameraSize, t / duration));
			om.CameraPositionChanged(transform.position);
			if (t == duration)
			{
				break;
			}
			yield return null;
		}
	}
	
	public void SetCurrentMapNumber(MapNumber mapNumber)
	{
		currentMapNumber = mapNumber;
	}
	
	Vector3 ClampMapCamera(Vector3 vector3)
	{
		// Keeps each axis within 7.68 units of the center and forces z; with center x 0, an x of
		// 10 clamps to 7.68.
		return new Vector3(Mathf.Clamp(vector3.x, cameraCenterPos.x - 7.68f, cameraCenterPos.x + 7.68f),
			Mathf.Clamp(vector3.y, cameraCenterPos.y - 7.68f, cameraCenterPos.y + 7.68f),
			ViewConstant.MAP_CAMERA_Z_DEPTH);
	}
	
	// Camera Size
	float GetCameraMinSize()
	{
		// Only Map1 uses the shared constants; every other map has fixed sizes.
		return currentMapNumber == MapNumber.Map1 ? ViewConstant.MAP_CAMERA_MIN_SIZE : 6.144f;
	}
	float GetCameraRegSize()
	{
		return currentMapNumber == MapNumber.Map1 ? ViewConstant.MAP_CAMERA_REG_SIZE : 8.192f;
	}
	float GetCameraMaxSize()
	{
		return currentMapNumber == MapNumber.Map1 ? ViewConstant.MAP_CAMERA_MAX_SIZE : 10.240001f;
	}
	
	void Update()
	{
		if(busy)
		{
			return;
		}
		if (Utils.IsPointerOverUI())
			return;

		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Camera move/zoom
			if (Input.touchCount == 2)
			{
				Touch tOne = Input.GetTouch(0);
				Touch tTwo = Input.GetTouch(1);
				
				// Read the last position and the last-last position
				// Comparing new touch position with them and get the delta value for the movement
				if (tOne.phase == TouchPhase.Began || tTwo.phase == TouchPhase.Began || prevTouchCount != 2)
				{
					tOnePrevPos = tOne.position;
					tTwoPrevPos = tTwo.position;
				}
				
				float previousDistance = (tOnePrevPos - tTwoPrevPos).magnitude;
				float currentDistance = (tOne.position - tTwo.position).magnitude;
				// Fingers spreading from 200 to 250 pixels give a ratio of 1.25, so size 8 becomes
				// 6.4 before clamping; spreading zooms in.
				float ratio = currentDistance / previousDistance;
				float newOrthographicSize = Camera.main.orthographicSize / ratio;
				SetSize(Mathf.Clamp(newOrthographicSize, GetCameraMinSize(), GetCameraMaxSize()));
				
				tOnePrevPos = tOne.position;
				tTwoPrevPos = tTwo.position;
			}
			else if (Input.touchCount == 1)
			{
				// The frame after a pinch only clears history and returns, so the remaining finger
				// starts a fresh drag instead of jumping.
				if(prevTouchCount > 1) {
					prevTouchCount = 1;
					tOnePrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
					tOnePrevPrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
					return;
				}
				else {
					Touch tOne = Input.GetTouch(0);

					// Read the last position and the last-last position
					// Comparing new touch position with them and get the delta value for the movement
					if (tOnePrevPos.x == Mathf.Infinity) {
						tOnePrevPos = tOne.position;
						tOnePrevPrevPos = tOne.position;
					}
					else if (tOne.phase == TouchPhase.Began) {
						tOnePrevPos = tOne.position;
						tOnePrevPrevPos = tOne.position;
					}
					else if (tOne.phase == TouchPhase.Moved) {
						// Subtracting the world-space move since the last touch makes the map
						// follow the finger.
						Vector3 currentTouchOneMove = Camera.main.ScreenToWorldPoint(new Vector3(tOne.position.x, tOne.position.y)) -
						                              Camera.main.ScreenToWorldPoint(new Vector3(tOnePrevPos.x, tOnePrevPos.y));
						SetPosition(ClampMapCamera(transform.position - currentTouchOneMove));
						om.CameraPositionChanged(transform.position);
						deltaTimes[1] = deltaTimes[0];
						deltaTimes[0] = Time.deltaTime;
						
						tOnePrevPrevPos = tOnePrevPos;
						tOnePrevPos = tOne.position;
					}
					else if (tOne.phase == TouchPhase.Ended) {
						Vector3 lastTouchOneMove = Camera.main.ScreenToWorldPoint(new Vector3(tOnePrevPos.x, tOnePrevPos.y)) -
						                           Camera.main.ScreenToWorldPoint(new Vector3(tOne.position.x, tOne.position.y));
						Vector3 last2TouchOneMove = Camera.main.ScreenToWorldPoint(new Vector3(tOnePrevPrevPos.x, tOnePrevPrevPos.y)) -
						                            Camera.main.ScreenToWorldPoint(new Vector3(tOnePrevPos.x, tOnePrevPos.y));
						// Release speed is the last two moves divided by their combined frame
						// time, times 0.02; 0.3 units over two 0.016-second frames gives about
						// 0.19 per frame.
						inertia = new Vector2(lastTouchOneMove.x + last2TouchOneMove.x, lastTouchOneMove.y + last2TouchOneMove.y) / (deltaTimes[0] + deltaTimes[1]) * 0.02f;
						tOnePrevPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
					}
				}
			}
			prevTouchCount = Input.touchCount;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				inertia = Vector2.zero;
				Vector3 currentMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Tracking the cursor's offset from the camera instead of its world position keeps
				// the camera's own movement from feeding back into the drag.
				Vector3 delta = currentMouse - Camera.main.transform.position;
				prevX = delta.x;
				prevY = delta.y;
			}
			else if (Input.GetMouseButton(0))
			{
				inertia = Vector2.zero;
				Vector3 currentMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 delta = currentMouse - Camera.main.transform.position;
				if (prevY == Mathf.Infinity) {
					prevX = delta.x;
					prevY = delta.y;
				}
				else {
					float x = prevX - delta.x;
					float y = prevY - delta.y;
					SetPosition(ClampMapCamera(transform.position + new Vector3(x, y)));
					om.CameraPositionChanged(transform.position);
					prevX = delta.x;
					prevY = delta.y;
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				Vector3 currentMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 delta = currentMouse - Camera.main.transform.position;
			   // Inertia is set only if a drag was recorded, and it equals the last frame's cursor
			   // movement.
			   if (prevY != Mathf.Infinity)
			   	inertia = new Vector2(prevX - delta.x, prevY - delta.y);
				prevX = Mathf.Infinity;
				prevY = Mathf.Infinity;
			}
			if (Input.GetKey(KeyCode.UpArrow))
			{
				SetSize(Mathf.Clamp(Camera.main.orthographicSize - 0.1f, GetCameraMinSize(), GetCameraMaxSize()));
			}
			if (Input.GetKey(KeyCode.DownArrow))
			{
				SetSize(Mathf.Clamp(Camera.main.orthographicSize + 0.1f, GetCameraMinSize(), GetCameraMaxSize()));
			}
		}

		// Inertia
		if (inertia != Vector2.zero)
		{
			SetPosition(ClampMapCamera(transform.position + new Vector3(inertia.x, inertia.y)));
			// Inertia loses a tenth each frame and each axis stops below 0.01, so 0.2 stops after
			// 29 frames.
			inertia *= 0.9f;
			if (Mathf.Abs(inertia.x) < 0.01f)
			{
				inertia = new Vector2(0, inertia.y);
			}
			if (Mathf.Abs(inertia.y) < 0.01f)
			{
				inertia = new Vector2(inertia.x, 0);
			}
		}
	}
}
