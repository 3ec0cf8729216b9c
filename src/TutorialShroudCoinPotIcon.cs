/*
 * A tutorial overlay whose hint can be lined up horizontally with the camera. Dismissing it
 * destroys the object.
 */
using UnityEngine;
using TMPro;

public class TutorialShroudCoinPotIcon : MonoBehaviour
{
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;
    public GameObject gHint;
    public void UpdateHintPositionToCameraPosition()
    {
        // Only x follows the camera; the hint keeps its y and z.
        gHint.transform.position = new Vector3(Camera.main.transform.position.x, gHint.transform.position.y, gHint.transform.position.z);
    }

    public void OnDismissed()
    {
        Destroy(gameObject);
    }
}
