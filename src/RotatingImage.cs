/*
 * Spins the RectTransform about its Z axis at rotatingSpeed degrees per second, scaled by
 * Time.deltaTime so the speed does not depend on frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotatingImage : MonoBehaviour
{
    private RectTransform rectTransform;
    public float rotatingSpeed = 1;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        rectTransform.Rotate(new Vector3(0, 0, Time.deltaTime * rotatingSpeed));
    }
}
