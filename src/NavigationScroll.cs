/*
 * Scrolls the linked scroll view to its bottom when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationScroll : MonoBehaviour {
    public ScrollRect myScrollRect;
    void Start()
    {
        myScrollRect.verticalNormalizedPosition = 0f;
    }
}
