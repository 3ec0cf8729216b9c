/*
 * A tutorial overlay that keeps the main camera marked busy for as long as it exists. Start sets
 * the flag and places the arrow 2.8 units above the camera centre, and OnDestroy clears the flag.
 */
using UnityEngine;

public class TutorialShroudCircle : MonoBehaviour
{
    public TutorialArrow tutorialArrow;
    public GameObject gCircle;
    public Vector2 center = Vector2.zero;
    public float visibleDistance = 1f;

    private MainCamera mainCamera;

    void Start()
    {
        // Expects Camera.main to carry a MainCamera component; Start and OnDestroy both use it.
        mainCamera = Camera.main.GetComponent<MainCamera>();
        mainCamera.SetBusy(true);
        tutorialArrow.SetOriginalPos(new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y + 2.8f));
    }

    public void SetCirclePosition(Vector2 center) {
        // Passing a Vector2 sets the circle's world z to 0.
        gCircle.transform.position = center;
    }

    private void OnDestroy()
    {
        mainCamera.SetBusy(false);
    }
}
