/*
 * Runs the gem shop as a panel beside the current screen. Show parks it just past the right edge
 * of the canvas, and SlideIn pans the main camera over by the same distance so the panel comes
 * into view. state is BUSY while the camera moves and OPEN after the pan. Hide reverses this with
 * PanBack and then destroys the panel.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

using TMPro;
using UnityEngine.UI;

public sealed class GemShopView : PopupView
{
    public TextMeshProUGUI txtAmount;
    public GameObject gShowMore;
    public GameObject[] gExtraItems;
    public ScrollRect scrollRect;

    public void Show(int gemAmount)
    {
        txtAmount.text = gemAmount.ToString();

        // determine target position
        float width = GetComponent<RectTransform>().rect.width;
        float scale = transform.localScale.x;
        RectTransform canvasRectTransform = transform.parent.GetComponent<RectTransform>();
        float widthCanvasRectTransform = canvasRectTransform.rect.width;
        // The offset is half the canvas width plus half the scaled panel width and a 50 unit gap.
        // For example, canvas 1080 and panel 1000 at scale 1 give x = 540 + 525 = 1065. Depth
        // steps back 0.1 for each open popup.
        transform.localPosition = new Vector3(widthCanvasRectTransform * 0.5f + (width + 50) * scale * 0.5f, 0, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

        StartCoroutine(SlideIn());
    }

    public IEnumerator SlideIn()
    {
        state = State.BUSY;
        AudioManager.Play(SFX.Type.POPUP_IN);

        MainCamera mainCamera = Camera.main.GetComponent<MainCamera>();

		RectTransform rectTransform = GetComponent<RectTransform>();
		RectTransform canvasRectTransform = mainCamera.canvas.GetComponent<RectTransform>();
        // ratio is that same offset as a share of the canvas width. cameraWorldWidth turns the
        // canvas width into world units from the orthographic size, so the pan matches the panel
        // offset.
        float ratio = (canvasRectTransform.rect.width * 0.5f + (rectTransform.rect.width + 50) * 0.5f * rectTransform.transform.localScale.x) / canvasRectTransform.rect.width;
        float cameraWorldWidth = Camera.main.orthographicSize / canvasRectTransform.rect.height * canvasRectTransform.rect.width * 2;
        Vector3 cameraOffset = new Vector3(cameraWorldWidth * ratio, 0, 0);

        // slide camera
        yield return StartCoroutine(mainCamera.PanTo(mainCamera.transform.position + cameraOffset));

        state = State.OPEN;
    }

    public override void Hide(TweenCallback callback = null)
    {
        // Closing slides the camera back through SlideOut and does not call the base Hide.
        StartCoroutine(SlideOut());
    }

    public IEnumerator SlideOut()
    {
        state = State.BUSY;
        AudioManager.Play(SFX.Type.POPUP_OUT);

        MainCamera mainCamera = Camera.main.GetComponent<MainCamera>();

        // slide camera
        yield return StartCoroutine(mainCamera.PanBack());

        state = State.CLOSED;
        Destroy(gameObject);

        Resources.UnloadUnusedAssets();
    }

    public override void AdjustLayout()
    {
        RectTransform canvasRectTransform = transform.parent.GetComponent<RectTransform>();
        float heightCanvasRectTransForm = canvasRectTransform.rect.height;
        float height = GetComponent<RectTransform>().rect.height;
        float scale = 1.0f;

        // Scales the panel so its height fills the canvas, e.g. canvas 1920 and panel 1600 give a
        // scale of 1.2.
        scale = heightCanvasRectTransForm * 1.0f / height;
        transform.localScale = Vector3.one * scale;
        transform.localPosition = new Vector3(0, 100, ViewConstant.POPUP_DEPTH);
    }

    public void OnShowMoreButtonClicked()
    {
        gShowMore.SetActive(false);

        for(int i = 0; i < gExtraItems.Length; ++i)
        {
            gExtraItems[i].SetActive(true);
        }

        StartCoroutine(ScrollToBottom());
    }

    IEnumerator ScrollToBottom()
    {
        // Waiting one frame lets the layout include the newly shown items before scrolling to
        // position 0, which is the bottom.
        yield return null;

        DOTween.To(() => scrollRect.verticalNormalizedPosition, x => scrollRect.verticalNormalizedPosition = x, 0, 0.2f);
    }
}
