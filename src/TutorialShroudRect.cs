/*
 * Holds only a public, serialized TutorialArrow reference; the class has no behaviour of its own.
 */
using UnityEngine;

public class TutorialShroudRect : MonoBehaviour {
    public TutorialArrow tutorialArrow;

}
