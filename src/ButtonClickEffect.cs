using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press effect of a UI button: it shrinks a little while pressed. Views disable it on buttons
/// that no longer respond.
/// </summary>
public class ButtonClickEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private const float PRESSED_SCALE = 0.9f;

    private Vector3 releasedScale;
    private bool pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!pressed)
        {
            pressed = true;
            releasedScale = transform.localScale;
            transform.localScale = releasedScale * PRESSED_SCALE;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pressed)
        {
            pressed = false;
            transform.localScale = releasedScale;
        }
    }
}
