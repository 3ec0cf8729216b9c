/*
 * Side panel for an hourly free coin. Show places the panel off the canvas's left edge, Load sets
 * its starting countdown state, and SlideIn pans the map camera until the panel is in view. While
 * the panel is open, TIME_CHANGE notifications from the island map run OnTimeUpdated. That method
 * counts down one hour from player.LastCoinPotTime, tilts the rainbow by the time left, switches
 * between the not-ready and ready particles, and reveals the coin at zero. Collect grants the
 * coin, restarts the hour and flies the coin to the meter icon, while isResetting holds off
 * countdown updates during the reset animation. Hide pans the camera back and destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class CoinPotView : PopupView, ObserverInterface
{
    public TextMeshProUGUI txtTimer;
    public TextMeshProUGUI txtReminder;
    public GameObject gCoin;
    public Spine.Unity.SkeletonGraphic sgCoin;
    public GameObject gCoinIcon;
    public GameObject gRainbow;
    public GameObject gCoinPot;
    public GameObject gCoinPotShadow;
    public GameObject gCoinMeter;
    public TextMeshProUGUI txtCoinMeter;
    public GameObject gControlPosition1;
    public GameObject gControlPosition2;
    public ParticleSystem psReady;
    public ParticleSystem psNotReady;

    public TutorialArrow tutorialArrow;
    public GameObject gHint;

    /// <summary>
    /// True from Collect until the 1.5 s rainbow reset ends; OnTimeUpdated returns early during
    /// that time so its tween does not fight the reset rotation.
    /// </summary>
    bool isResetting = false;
    /// <summary>
    /// Static, so every instance shares it and it outlives the panel; SlideOut clears it and sets
    /// the tutorial state to NONE.
    /// </summary>
    public static bool isTutorial = false;

    [Inject]
    public IPlayer player { get; set; }

    [Inject]
    public QuestManager questManager { get; set; }

    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }

    [Inject]
    public TutorialSubject tutorialSubject { get; set; }

    protected override void Start() {
        base.Start();

        var rcTransform = this.GetComponent<RectTransform>();
        // Widens the panel to the screen aspect at its current height; e.g. a height of 1080 on a
        // 1920x1080 screen gives a width of 1920.
        rcTransform.sizeDelta = new Vector2(rcTransform.rect.height * (Screen.width * 1.0f / Screen.height), rcTransform.rect.height);
        
        // Subscribes to time notifications; OnDestroy undoes this with Detach.
        islandMapSubject.Attach(this);
    }
    
    protected override void OnDestroy() {
        islandMapSubject.Detach(this);
        
        base.OnDestroy();
    }

    public void Show(IPlayer player) {
        float w = this.GetComponent<RectTransform>().rect.width;
        float h = this.GetComponent<RectTransform>().rect.height;
        float scale = this.transform.localScale.x;
        RectTransform canvasRectTransform = this.transform.parent.GetComponent<RectTransform>();
        float canvasW = canvasRectTransform.rect.width;
        float canvasH = canvasRectTransform.rect.height;
        
        // Starts just past the canvas's left edge, at half the canvas width plus half the scaled
        // panel width with a 50-unit margin; z drops by 0.1 per open popup so stacked popups get
        // distinct depths.
        this.transform.localPosition = new Vector3(-canvasW * 0.5f - (w + 50) * scale * 0.5f, 0, ViewConstant.POPUP_DEPTH - popups.Count * 0.1f);

        Load();

        StartCoroutine(SlideIn(player));

        // Refreshes at once instead of waiting for the next TIME_CHANGE notification.
        OnTimeUpdated();
    }

    public IEnumerator SlideIn(IPlayer player) {
        // BUSY while the camera pans; OPEN only once PanTo finishes.
        this.state = State.BUSY;

        MapCamera mapCamera = Camera.main.GetComponent<MapCamera>();
        
        RectTransform rectTransform = this.GetComponent<RectTransform>();
        RectTransform canvasRectTransform = mapCamera.canvas.GetComponent<RectTransform>();
        
        // Gives the distance from the canvas centre to the panel centre as a fraction of canvas
        // width; cameraWorldWidth (twice orthographicSize times the canvas aspect) turns that
        // fraction into world units, so panning left by it brings the panel to the camera's
        // centre.
        float ratio = (canvasRectTransform.rect.width * 0.5f + (rectTransform.rect.width + 50) * 0.5f * rectTransform.transform.localScale.x) / canvasRectTransform.rect.width;
        float cameraWorldWidth = Camera.main.orthographicSize / canvasRectTransform.rect.height * canvasRectTransform.rect.width * 2; 
        
        Vector3 cameraOffset = new Vector3(-cameraWorldWidth * ratio, 0, 0);

        yield return StartCoroutine(mapCamera.PanTo(mapCamera.transform.position + cameraOffset));

        this.state = State.OPEN;

        if (isTutorial) {
            gHint.SetActive(true);
            tutorialArrow.gameObject.SetActive(true);
            // The arrow sits 3 world units above the coin.
            tutorialArrow.SetOriginalPos(this.gCoin.transform.position + new Vector3(0, 3));
        }
    }

    public override void Hide(TweenCallback callback = null) {
        StartCoroutine(SlideOut());
    }

    /// <summary>
    /// Once the camera has panned back, this ends any tutorial and then destroys the panel and
    /// unloads unused assets.
    /// </summary>
    public IEnumerator SlideOut() {
        this.state = State.BUSY;

        MapCamera mapCamera = Camera.main.GetComponent<MapCamera>();
        yield return StartCoroutine(mapCamera.PanBack());

        this.state = State.CLOSED;

        if (isTutorial) {
            isTutorial = false;
            tutorialSubject.SetState(TutorialSubject.State.NONE);
        }
        
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }

    public override void AdjustLayout() {
        RectTransform canvasRectTransform = this.transform.parent.GetComponent<RectTransform>();
        float canvasW = canvasRectTransform.rect.width;
        float canvasH = canvasRectTransform.rect.height;

        float w = this.GetComponent<RectTransform>().rect.width;
        float h = this.GetComponent<RectTransform>().rect.height;

        // Scales the panel so its height fills the canvas; e.g. a 1080-tall canvas and a 1920-tall
        // panel give 0.5625. The position resets to the canvas centre.
        float ratio = canvasH * 1.0f / h;

        this.transform.localScale = Vector3.one * ratio;

        this.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void Collect() {
        if (gHint.activeSelf) {
            gHint.SetActive(false);
        }

        if (tutorialArrow.gameObject.activeSelf) {
            tutorialArrow.gameObject.SetActive(false);
        }

        questManager.AddCoin(1);

        // Disabling the button blocks a second Collect while the coin is in flight; ShowCoin turns
        // it back on.
        gCoin.GetComponent<Button>().enabled = false;

        // The timestamp is set now and again when the rainbow tween ends, so the new hour counts
        // from the end of the 1.5 s reset; the 40° target equals progress 1 in OnTimeUpdated.
        player.LastCoinPotTime = System.DateTime.Now;
        isResetting = true;
        DOTween.Sequence()
               .Append(gRainbow.transform.DOLocalRotate(new Vector3(0, 0, 40), 1.5f))
               .AppendCallback(() => {
                    player.LastCoinPotTime = System.DateTime.Now;
                    isResetting = false;
               });

        StartCoroutine(AnimateCoinCollect());

        // Squash-and-stretch bounce for the pot and its shadow, 0.5 s in total.
        DOTween.Sequence()
               .Append(gCoinPot.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.25f))
               .Append(gCoinPot.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.125f))
               .Append(gCoinPot.transform.DOScale(Vector3.one, 0.125f));

        DOTween.Sequence()
               .Append(gCoinPotShadow.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.25f))
               .Append(gCoinPotShadow.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.125f))
               .Append(gCoinPotShadow.transform.DOScale(Vector3.one, 0.125f));
    }

    /// <summary>
    /// Moves the coin along a cubic Bezier curve from where it sits, through two control points, to
    /// the meter icon over 1 s, scaled by CalculateScale. On the last frame it pulses the icon,
    /// hides the coin and shows the player's updated coin count.
    /// </summary>
    IEnumerator AnimateCoinCollect() {

        float startedTime = Time.time;
        float duration = 1;

        Vector3 startPos = gCoin.transform.position;
        Vector3 controlPos1 = gControlPosition1.transform.position;
        Vector3 controlPos2 = gControlPosition2.transform.position;
        Vector3 endPos = gCoinIcon.transform.position;

        while (true) {
            // The loop yields first, so the first move comes on the next frame; clamping t lets
            // the last frame land exactly on endPos and fire the t == 1 branch once.
            yield return null;

            float t = ((Time.time - startedTime) / duration);
            if (t >= 1f) {
                t = 1f;
            }

            gCoin.transform.position = Utils.CalculateBezierPointCubic(startPos, controlPos1, controlPos2, endPos, t);
            gCoin.transform.localScale = Vector3.one * CalculateScale(t);

            if (t == 1f) {
                DOTween.Sequence()
                       .Append(gCoinIcon.transform.DOScale(1.1f, 0.1f))
                       .Append(gCoinIcon.transform.DOScale(1f, 0.1f));
                gCoin.SetActive(false);
                txtCoinMeter.text = player.Coin.ToString();
                break;
            }
        }
    }

    float CalculateScale(float t) {
        // Computes 1 + t - 1.5t², which is 1 at t = 0, peaks near 1.17 at t = 1/3 and ends at 0.5
        // at t = 1.
        return 1 - 1.5f * t * t + t;
    }

    void SetTimeText(string strTime) {
        txtTimer.text = strTime;
    }

    /// <summary>
    /// Resets the coin for the next round: local position (0, 614), full scale, clickable, and its
    /// skeleton fading in from alpha 0 over 1 s.
    /// </summary>
    private void ShowCoin() {
        gCoin.SetActive(true);
        gCoin.GetComponent<Button>().enabled = true;
        gCoin.transform.localScale = Vector3.one;
        gCoin.transform.localPosition = new Vector3(0, 614);
        sgCoin.color = new Color(1, 1, 1, 0);
        sgCoin.DOFade(1, 1);
    }

    #region ObserverInterface

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject) {
        if (theChangedSubject == islandMapSubject && islandMapSubject.GetState() == 
                IslandMapSubject.State.TIME_CHANGE) {
            // Only TIME_CHANGE from the island map subject moves the timer; other subjects and
            // states are ignored.
            OnTimeUpdated();
        }
    }

    void OnTimeUpdated() {
        if (isResetting)
            return;
        
        // Seconds left of the one-hour wait, truncated to int and then reduced by one. E.g. with
        // 100.4 s elapsed: 3600 - 100.4 + 1 = 3500.6, int 3500, minus 1 gives 3499, shown as
        // 58:19. The hour field appears only when 3600 s or more remain.
        int s = (int)((60.0f * 60.0f) - (System.DateTime.Now - player.LastCoinPotTime).TotalSeconds + 1);
        if (s > 0) {
            s--;

            int h = s / 60 / 60;
            int s1 = s - h * 60 * 60;
            int m = s1 / 60;
            int s2 = s1 % 60;

            SetTimeText((h > 0 ? h.ToString("D2") + ":" : string.Empty) + m.ToString("D2") + ":" + s2.ToString("D2"));

            // Progress runs from 1 (just collected) to 0 (ready), turning the rainbow from 40° to
            // 0°; DOKill stops the previous 1 s tween so the tweens do not stack.
            float progress = s * 1.0f / (60 * 60);
            gRainbow.transform.DOKill(false);
            gRainbow.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, progress * 40), 1).SetEase(Ease.Linear);

            if (psNotReady.gameObject.activeSelf == false) {
                psNotReady.gameObject.SetActive(true);
            }

            if (psReady.isPlaying) {
                psReady.Stop();
            }
        } else {
            // Each ready-state change applies only if it is not already in effect, so repeated
            // ticks do not restart the coin fade or the particles.
            if (txtTimer.text != "00:00") {
                txtTimer.text = "00:00";
            }

            if (gCoin.activeSelf == false) {
                ShowCoin();
            }

            if (psNotReady.gameObject.activeSelf) {
                psNotReady.gameObject.SetActive(false);
            }

            if (psReady.isPlaying == false) {
                psReady.Play();
            }
        }
    }

    #endregion

    /// <summary>
    /// Sets the state instantly on opening. It uses the same countdown as OnTimeUpdated but skips
    /// the extra decrement (100.4 s elapsed shows 58:20), sets the rainbow directly instead of
    /// tweening it, and hides the coin.
    /// </summary>
    void Load() {
        txtCoinMeter.text = player.Coin.ToString();

        txtReminder.gameObject.SetActive(false);

        int s = (int)((60.0f * 60.0f) - (System.DateTime.Now - player.LastCoinPotTime).TotalSeconds + 1);
        if (s > 0) {
            int h = s / 60 / 60;
            int s1 = s - h * 60 * 60;
            int m = s1 / 60;
            int s2 = s1 % 60;

            SetTimeText((h > 0 ? h.ToString("D2") + ":" : string.Empty) + m.ToString("D2") + ":" + s2.ToString("D2"));

            float progress = s * 1.0f / (60 * 60);
            gRainbow.transform.DOKill(false);
            gRainbow.transform.localRotation = Quaternion.Euler(0, 0, progress * 40);

            if (gCoin.activeSelf) {
                gCoin.SetActive(false);
            }

            if (psNotReady.gameObject.activeSelf == false) {
                psNotReady.gameObject.SetActive(true);
            }

            if (psReady.isPlaying) {
                psReady.Stop();
            }
        } else {
            if (txtTimer.text != "00:00") {
                txtTimer.text = "00:00";
            }

            // Ready at open: the rainbow snaps to 0° with a zero-length tween, and the coin is
            // activated as placed, without ShowCoin's reset and fade.
            gRainbow.transform.DOKill(false);
            gRainbow.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.0f).SetEase(Ease.Linear);

            if (gCoin.activeSelf == false) {
                gCoin.SetActive(true);
            }

            if (psNotReady.gameObject.activeSelf) {
                psNotReady.gameObject.SetActive(false);
            }

            if (psReady.isPlaying == false) {
                psReady.Play();
            }
        }
    }
}
