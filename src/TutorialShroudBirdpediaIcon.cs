/*
 * A tutorial overlay with an arrow and text that shows how many stars the player has earned.
 * Dismissing it destroys the object.
 */
using UnityEngine;
using TMPro;

public class TutorialShroudBirdpediaIcon : MonoBehaviour {
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;

    public void OnDismissed()
    {
        Destroy(gameObject);
    }

    public void SetText(int starAmount)
    {
        txtDescription.text = "Nice work on getting " + starAmount.ToString() + " stars, you're on your way to rescue the first bird. Check out the Birdipedia to see your progress!";
    }
}
