/*
 * Moves one star along a curve over a fixed time, then hands off. Init loads the three curve
 * points and a callback and resets the clock. Each Update advances the clock, places the object at
 * the matching curve point, and turns its sprite to face the direction it just moved. When the
 * clock reaches the end, the callback runs and the object deactivates itself, which frees it for
 * any pool that looks for inactive objects.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class BonusStar : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every star: changing it changes the flight time of all of them,
    /// including stars already in flight.
    /// </summary>
    public static float duration = .4f;
    private Vector3 startPosition = new Vector3(0, 0, 0);
    private Vector3 controlPoint = new Vector3(0, 0, 0);
    private Vector3 endPosition = new Vector3(0, 0, 0);
    private Vector3 prevPosition = new Vector3(0, 0, 0);

    private float currentDuration;
    private TweenCallback tweenCallback;

    /// <summary>
    /// Must be called before the object is activated. Resetting currentDuration lets a reused
    /// instance start its flight again from t = 0.
    /// </summary>
    public void Init(Vector3 s, Vector3 c, Vector3 e, TweenCallback tweenCallback) {
        startPosition = s;
        controlPoint = c;
        endPosition = e;
        this.tweenCallback = tweenCallback;
        currentDuration = 0;
    }

    /// <summary>
    /// Gets the heading in the x–z plane from last frame's position to this one. For example, xDif
    /// = 1 and zDif = 1 give atan(1) = 45°. xDif = -1 and zDif = 1 give -45° + 180° = 135°. The
    /// sprite's z rotation is then 90 − heading. A frame with no movement falls into the
    /// near-zero-x branch with zDif = 0 and gets -90°, so z = 180.
    /// </summary>
    void SetSpriteRotation() {
        float degree = 0;
        float xDif = transform.position.x - prevPosition.x;
        float zDif = transform.position.z - prevPosition.z;

        if (Mathf.Abs(xDif) < 0.0001f)
        {
            if(zDif > 0)
            {
                degree = 90;
            }
            else
            {
                degree = -90;
            }
        }
        else
        {
            degree = Mathf.Rad2Deg * Mathf.Atan(zDif / xDif);
            if (xDif < 0)
            {
                degree += 180;
            }
        }
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 90 - degree);
    }

    void Update()
    {
        // The value is clamped so the last frame lands exactly on duration. This makes the
        // equality test below reliable. With duration 0.4 and a 0.016 s frame, t = 0.04 on the
        // first frame.
        currentDuration += Time.deltaTime;
        if(currentDuration > duration)
        {
            currentDuration = duration;
        }

        // Set prev position
        prevPosition = transform.position;

        // Set position
        transform.position = Utils.CalculateBezierPoint(startPosition, controlPoint, endPosition, currentDuration / duration);

        SetSpriteRotation();


        // The callback runs before SetActive(false), while the object is still active.
        if(currentDuration == duration)
        {
            if(tweenCallback != null)
            {
                tweenCallback();
            }
            gameObject.SetActive(false);
        }
        
    }
}
