/*
 * On Start, creates an EventSystem with a StandaloneInputModule only when the scene has none, so
 * UI input works without adding a second one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class EventSystemSpawner : MonoBehaviour
{
    private void Start()
    {
        EventSystem eventSystem = FindObjectOfType<EventSystem>();

        if (eventSystem == null)
        {
            GameObject esGO = new GameObject("EventSystem");
            esGO.AddComponent<EventSystem>();
            esGO.AddComponent<StandaloneInputModule>();
        }
    }
}
