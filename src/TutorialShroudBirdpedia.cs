/*
 * A tutorial overlay that shows how many more stars are needed. Dismiss destroys it.
 */
using UnityEngine;
using TMPro;

public class TutorialShroudBirdpedia : MonoBehaviour {
    public GameObject gHint;
    public TextMeshProUGUI txtDescription;

    /// <summary>
    /// Only the number is inserted; the rest of the sentence is fixed.
    /// </summary>
    public void SetText(int starAmount) {
        txtDescription.text = "You just need " + starAmount.ToString() + " more stars to free Rainbow Lorikeet and get a sweet reward!";
    }

    public void Dismiss() {
        Destroy(gameObject);
    }
}
