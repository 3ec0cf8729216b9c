/*
 * A tutorial overlay over the game grid, with up to ten highlight holes, a hint, an arrow and a
 * button. While the overlay exists, the main camera is marked busy. Callers first queue hole
 * centres with AddCenterInRect, then call UpdateHighlights to place and size the holes. Releasing
 * the pointer or pressing the button moves tutorialView to its next step. Hide parks the hint and
 * arrow far off-screen, deactivates the overlay, and reports the finish when no tutorial steps
 * remain.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TutorialShroudGrid : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField]
    public Image image;
    public GameObject gShroud;
    public GameObject gHint;
    public TutorialArrow tutorialArrow;
    public TextMeshProUGUI txtHint;
    public TextMeshProUGUI txtButton;
    [HideInInspector]
    public TutorialView tutorialView;

    private List<Vector2> centersInRect = new List<Vector2>(10);
    [SerializeField]
    private GameObject[] holes = new GameObject[10];
    private MainCamera mainCamera;
    private RectTransform canvasRectTransform;

    void Awake()
    {
        mainCamera = Camera.main.GetComponent<MainCamera>();
        mainCamera.SetBusy(true);
        canvasRectTransform = mainCamera.canvas.GetComponent<RectTransform>();
    }

    void Start () {
        gHint.transform.localScale = Vector3.one * ViewConstant.GRID_SCALE / 1.05f;
        tutorialArrow.transform.localScale = Vector3.one * ViewConstant.GRID_SCALE / 1.05f;
    }

    private void OnDestroy()
    {
        mainCamera.SetBusy(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        image.raycastTarget = false;
        // The raycast target is turned off first, then the tutorial is hidden and shown again to
        // move to the next step.
        tutorialView.hideTutorial();
        tutorialView.showTutorial();
    }
    public void ButtonClicked()
    {
        TutorialData td = tutorialView.getCurrentTutorialData();
        // A current step whose button reads "NEXT" advances the tutorial. Any other label, or no
        // current step, resets the tutorial data and closes the overlay.
        if(td != null && td.txtButton == "NEXT")
        {
            tutorialView.hideTutorial();
            tutorialView.showTutorial();
        }
        else
        {
            tutorialView.resetData();
            Hide();
        }
    }

    public void AddCenterInRect(Vector2 vector2) {
        centersInRect.Add(vector2);
    }

    public void ResetCenterInRect() {
        centersInRect.Clear();
    }

    /// <summary>
    /// Converts the hole size from canvas units to world units using twice the orthographic size
    /// over the canvas height, then into each hole's local space. Holes whose index is below the
    /// queued centre count are moved and shown. With 3 centres, holes 0–2 are active and 3–9 are
    /// turned off.
    /// </summary>
    public void UpdateHighlights(float holeSize = ViewConstant.TUTORIAL_HOLE_SIZE_GRID)
    {
        bool trigger = false;
        Vector2 newSize = (Vector2.one * ViewConstant.GRID_SCALE / 1.05f) * holeSize / canvasRectTransform.rect.height * Camera.main.orthographicSize * 2f;
        for (int i = 0, c = holes.Length; i < c; i++) {
            GameObject go = holes[i];
            trigger = i < centersInRect.Count;
            if (trigger) {
                go.transform.localPosition = centersInRect[i];
                RectTransform rectTransform = go.GetComponent<RectTransform>();
                if (rectTransform != null) {
                    rectTransform.sizeDelta = rectTransform.transform.InverseTransformVector(newSize);
                }
            }
            go.SetActive(trigger);
        }
        // The image then accepts raycasts only on pixels with alpha of at least 0.9.
        image.alphaHitTestMinimumThreshold = 0.9f;
    }

    public void SetHintPosition(Vector3 pos) {
        gHint.transform.localPosition = pos;
    }

    public void SetArrowPosition(Vector3 pos) {
        // Converts a canvas-space position to world units the same way UpdateHighlights does, then
        // lifts the arrow 2.2 units above it.
        tutorialArrow.SetOriginalPos( pos / canvasRectTransform.rect.height * Camera.main.orthographicSize * 2f + new Vector3(0, 2.2f));
    }

    public void SetText(string str)
    {
        txtHint.text = str;
    }

    public void SetButtonText(string str)
    {
        // An empty label hides the button's parent object entirely.
        if(str == string.Empty)
        {
            (txtButton.transform.parent.gameObject).SetActive(false);
        }
        else
        {
            (txtButton.transform.parent.gameObject).SetActive(true);
            txtButton.text = str;
        }
    }

    public void Hide()
    {
        // The hint and arrow move to y = 1000 before deactivation, which takes them out of view.
        gHint.transform.position = new Vector3(0, 1000f);
        tutorialArrow.SetOriginalPos(new Vector3(0, 1000f));
        gameObject.SetActive(false);
        if(!tutorialView.hasTutorial()) {
            tutorialView.onFinish();
        }
    }
}
