using UnityEngine;

/// <summary>
/// Press effect of a sprite with a collider used as a button (the level icons of the map): it
/// shrinks a little while the mouse or finger is down on it. Subclasses handle the click itself.
/// </summary>
public class ButtonClickEffect_Sprite : MonoBehaviour
{
    private const float PRESSED_SCALE = 0.9f;

    private Vector3 releasedScale;
    private bool pressed;

    void OnMouseDown()
    {
        if (!pressed)
        {
            pressed = true;
            releasedScale = transform.localScale;
            transform.localScale = releasedScale * PRESSED_SCALE;
        }
    }

    void OnMouseUp()
    {
        if (pressed)
        {
            pressed = false;
            transform.localScale = releasedScale;
        }
    }
}
