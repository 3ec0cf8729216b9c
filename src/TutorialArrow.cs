/*
 * Bobs the object up and down by ±0.5 world units around originalPos on a sine wave, with a period
 * of about 2.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialArrow : MonoBehaviour
{
    private Vector3 originalPos;
    private float startedTime;
    private float delta = 0.5f;

    public void SetOriginalPos(Vector3 pos)
    {
        originalPos = pos;
    }

    public Vector3 GetOriginalPos()
    {
        return originalPos;
    }

    void Update()
    {
        // Until SetOriginalPos is called, originalPos is the default zero vector, so the arrow
        // bobs around the world origin.
        transform.position = originalPos + new Vector3(0f, delta * Mathf.Sin((Time.time - startedTime) * 2.5f));
    }
}
