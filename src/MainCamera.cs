/*
 * Controls an orthographic camera and the canvas tied to it. PanTo glides the camera to a target
 * over 0.25 s and remembers where it started. PanBack glides it back to that remembered point, so
 * it should follow a PanTo; otherwise it returns to the zero vector. SetSize and SetPosition keep
 * the canvas scale and x–y position in step with the camera. busy is a flag that other objects
 * toggle through SetBusy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCamera : MonoBehaviour {
    public Canvas canvas;
    /// <summary>
    /// Horizontal pan distance in canvas units. PanTo sets it and PanBack resets it to 0.
    /// </summary>
    public float xRectOffsetFromCanvas;

    private Vector3 posBeforePan;

    protected bool busy = false;

    public IEnumerator PanTo(Vector3 targetPos) {
        float startedTime = Time.time;
        posBeforePan = transform.position;
        // Canvas height over the view's world height gives canvas units per world unit. A
        // 1920-high canvas with orthographicSize 5 gives 192 per unit, so a 2-unit pan gives 384.
        xRectOffsetFromCanvas = canvas.GetComponent<RectTransform>().rect.height / (Camera.main.orthographicSize * 2f) * (targetPos.x - transform.position.x);

        float duration = 0.25f;
        while (true)
        {
            float delta = Time.time - startedTime;
            if (delta > duration) { delta = duration; }
            transform.position = Vector3.Lerp(posBeforePan, targetPos, delta / duration);
            // delta is clamped to exactly duration, so the last frame lands on the target and the
            // loop can stop.
            if (delta == duration) { break; }
            yield return null;
        }
    }

    public IEnumerator PanBack()
    {
        xRectOffsetFromCanvas = 0f;

        float startedTime = Time.time;
        Vector3 startedPos = transform.position;
        float duration = 0.25f;
        while (true)
        {
            float delta = Time.time - startedTime;
            if (delta > duration) { delta = duration; }
            transform.position = Vector3.Lerp(startedPos, posBeforePan, delta / duration);
            if (delta == duration) { break; }
            yield return null;
        }
    }

    public void SetSize(float size) {
        float oldSize = Camera.main.orthographicSize;
        Camera.main.orthographicSize = size;
        // Scales the canvas by the size ratio: going from size 5 to 10 doubles its scale.
        canvas.transform.localScale = canvas.transform.localScale * (size / oldSize);
    }

    public void SetPosition(Vector3 pos) {
        transform.position = pos;
        // Keeps the canvas's own z so only its x and y follow the camera.
        canvas.transform.position = new Vector3(pos.x, pos.y, canvas.transform.position.z);
    }

    public void SetBusy(bool b) {
        busy = b;
    }
}
