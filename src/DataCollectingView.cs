/*
 * Handles the data-collection consent panel. Its buttons record the player's choice through
 * DataPrivacy. The panel slides in to the canvas centre and out past the top edge. A full-screen
 * black shroud fades over 0.25 s. The fade-out ends with the shroud inactive and can run a
 * callback, which GetResultFromUnityWebPage uses to hide the panel only after the fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using System.Collections;

public class DataCollectingView : MonoBehaviour
{
    [SerializeField]
    private GameObject gShroud;

    /// <summary>
    /// Peak shroud alpha, which both fades scale linearly to and from.
    /// </summary>
    private const float fShroudStartingOpacity = 0.5f;

    public void Accept()
    {
        // Accept clears both the remote and the local opt-out flags, then fades the shroud and
        // hides the panel at the same time.
        DataPrivacy.SetPlayerOptedOutDataCollecting(false);
        DataPrivacy.SetPlayerOptedOutDataCollectingLocal(false);

        StartCoroutine(ShroudFadeOut(null));
        Hide();
    }

    public void Decline()
    {
        // Only the local flag is set here, and the panel stays on screen.
        DataPrivacy.SetPlayerOptedOutDataCollectingLocal(true);
    }

    public void GetResultFromUnityWebPage(bool result)
    {
        // A false result leaves both flags and the panel as they are.
        if (result)
        {
            DataPrivacy.SetPlayerOptedOutDataCollecting(true);

            StartCoroutine(ShroudFadeOut(() => Hide()));
        }
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("https://www.studio.example/about/privacy-policy/");
    }

    public void TermsOfService()
    {
        Application.OpenURL("https://www.studio.example/about/terms-conditions/");
    }

    public void Show()
    {
        transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        // Moving up by the parent's full height puts the panel just outside the canvas on any
        // screen size.
        float heightCanvasRectTransForm = transform.parent.GetComponent<RectTransform>().rect.height;
        transform.DOLocalMove(new Vector3(0, heightCanvasRectTransForm), 0.5f).SetEase(Ease.InBack);
    }

    protected virtual IEnumerator ShroudFadeIn(TweenCallback callBack = null)
    {
        float startedTime = Time.time;
        gShroud.SetActive(true);
        Image img = gShroud.GetComponent<Image>();

        while (true)
        {
            float delta = Time.time - startedTime;

            if (delta >= 0.25f)
            {
                img.color = new Color(0, 0, 0, fShroudStartingOpacity);

                if (callBack != null)
                {
                    callBack.Invoke();
                }

                break;
            }

            // Linear ramp, e.g. 0.1 s in gives (0.1 / 0.25) * 0.5 = 0.2 alpha. The last frame
            // snaps to exactly 0.5.
            img.color = new Color(0, 0, 0, (delta / 0.25f) * fShroudStartingOpacity);

            yield return null;
        }
    }

    protected virtual IEnumerator ShroudFadeOut(TweenCallback callBack)
    {
        float startedTime = Time.time;
        gShroud.SetActive(true);
        Image img = gShroud.GetComponent<Image>();

        while (true)
        {
            float delta = Time.time - startedTime;

            if (delta >= 0.25f)
            {
                img.color = new Color(0, 0, 0, 0);
                gShroud.SetActive(false);

                if (callBack != null)
                {
                    callBack.Invoke();
                }

                break;
            }

            // Mirror of the fade-in: 0.1 s in gives (0.15 / 0.25) * 0.5 = 0.3 alpha.
            img.color = new Color(0, 0, 0, ((0.25f - delta) / 0.25f) * fShroudStartingOpacity);

            yield return new WaitForEndOfFrame();
        }
    }

}
