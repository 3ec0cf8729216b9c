/*
 * While a press that started on this object is held, both images stop catching raycasts, so input
 * reaches whatever lies beneath them. Releasing the pointer or leaving the object turns raycasts
 * back on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialShroud : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image image1;
    public Image image2;
    private bool isPressing;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;
        image1.raycastTarget = false;
        image2.raycastTarget = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressing = false;
        image1.raycastTarget = true;
        image2.raycastTarget = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Re-entering with the press still held disables raycasts again.
        if (isPressing)
        {
            image1.raycastTarget = false;
            image2.raycastTarget = false;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Restores raycasts even when a press is held. isPressing stays true, so a later enter
        // disables them again.
        image1.raycastTarget = true;
        image2.raycastTarget = true;
    }
}
