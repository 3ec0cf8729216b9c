/*
 * A tutorial overlay whose hint can be lined up horizontally with the main camera. Dismissing it
 * destroys the object.
 */
using UnityEngine;
using TMPro;

public class TutorialShroudQuestIcon : MonoBehaviour
{
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;
    public GameObject gHint;

    public void UpdateHintPositionToCameraPosition()
    {
        gHint.transform.position = new Vector3(Camera.main.transform.position.x, gHint.transform.position.y, gHint.transform.position.z);
    }

    public void OnDismissed()
    {
        Destroy(gameObject);
    }
}
