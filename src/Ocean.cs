/*
 * Animates an ocean background image. Every frame it slides the texture's UV rectangle sideways,
 * which scrolls the picture without moving the object. A coroutine can also shrink and restore the
 * object's scale over about two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ocean : MonoBehaviour {
    public float speed = 0.005f;
    public RawImage rawImage;
    public float extraSpeed = 0f;
    float switchingStartedTime;

    IEnumerator SwitchMap(bool toLeft) {
        switchingStartedTime = Time.time;
        while(true) {
            float delta = Time.time - switchingStartedTime;
            // The scale is 1 − 0.5·sin(delta·π/2): it is 1 at 0 s, 0.5 at 1 s, and back to 1 at 2
            // s. After 2 s it is snapped to exactly 1 and the loop ends.
            float sine = Mathf.Sin(delta * Mathf.PI * 0.5f);
            transform.localScale = Vector3.one * (1f - sine * 0.5f);
            if(delta > 2f) {
                transform.localScale = Vector3.one;
                break;
            }
            yield return null;
        }
    }

    // Update is called once per frame
    void Update () {
        // The offset grows by (speed + extraSpeed) per second. At the default 0.005 that is 0.3 of
        // a texture width per minute.
        rawImage.uvRect = new Rect(rawImage.uvRect.x + Time.deltaTime * (speed + extraSpeed), rawImage.uvRect.y, rawImage.uvRect.width, rawImage.uvRect.height);
    }
}
