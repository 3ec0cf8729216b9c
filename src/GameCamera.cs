/*
 * Puts the camera's canvas into world-space rendering when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCamera : MainCamera {

    void Awake()
    {
        canvas.renderMode = RenderMode.WorldSpace;
    }
}
