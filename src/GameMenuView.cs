/*
 * Drives the in-game settings menu. The settings button fans the music, sound and home buttons out
 * from the container's corner with a back ease and shows a shroud. A second click slides them back
 * and deactivates each button when its tween ends. isVisible decides which way the next click
 * goes. The toggles read "on" as muted, and Start copies the current mute state of AudioBGM and
 * AudioSFX into them. Home opens the quit-level popup and closes the menu.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class GameMenuView : View
{
    #region Views
    public GameObject gShroud;
    public Toggle toggleSFX;
    public Toggle toggleBGM;
    public GameObject gHome;
    public Button bSettings;
    #endregion

    #region Constant
    /// <summary>
    /// Targets are anchored positions measured from the parent container's lower-left corner;
    /// AnimateButton converts them to local positions.
    /// </summary>
    static Vector2 BGM_BTN_VIEW_POSITION = new Vector2(175f, 45f);
    static Vector2 SFX_BTN_VIEW_POSITION = new Vector2(130f, 130f);
    static Vector2 HOME_BTN_VIEW_POSITION = new Vector2(45f, 175f);
    #endregion

    #region Command
    [Inject]
    public PopupCommand popupCommand { get; set; }
    #endregion

    #region Properties
    bool isVisible;
    #endregion

    #region Unity lifecycle

    protected override void Start()
    {
        base.Start();

        if (AudioBGM.muted)
        {
            toggleBGM.isOn = true;
        }
        else
        {
            toggleBGM.isOn = false;
        }
        if (AudioSFX.muted)
        {
            toggleSFX.isOn = true;
        }
        else
        {
            toggleSFX.isOn = false;
        }
    }
    #endregion

    #region Events
    public void OnSettingsClicked()
    {
        if (!isVisible)
        {
            ShowSettings();
        }
        else
        {
            HideSettings();
        }
    }

    void ShowSettings()
    {
        toggleBGM.gameObject.SetActive(true);
        toggleSFX.gameObject.SetActive(true);
        gHome.SetActive(true);

        var easeType = Ease.OutBack;

        AnimateButton(toggleBGM.gameObject, BGM_BTN_VIEW_POSITION, easeType);
        AnimateButton(toggleSFX.gameObject, SFX_BTN_VIEW_POSITION, easeType);
        AnimateButton(gHome, HOME_BTN_VIEW_POSITION, easeType);

        gShroud.SetActive(true);
        isVisible = true;
    }

    void HideSettings()
    {
        var zero = Vector2.zero;
        var easeType = Ease.InBack;

        AnimateButton(toggleBGM.gameObject, zero, easeType, () =>
        {
            toggleBGM.gameObject.SetActive(false);
        });
        AnimateButton(toggleSFX.gameObject, zero, easeType, () =>
        {
            toggleSFX.gameObject.SetActive(false);
        });
        AnimateButton(gHome, zero, easeType, () =>
        {
            gHome.gameObject.SetActive(false);
        });

        gShroud.SetActive(false);
        isVisible = false;
    }

    void AnimateButton(GameObject gButton, Vector2 anchoredPos, Ease easeType, TweenCallback callback = null)
    {
        // Killing running tweens first lets a show interrupt a hide, or the reverse, instead of
        // both moving the button.
        gButton.transform.DOKill();

        var containerSize = gButton.transform.parent.GetComponent<RectTransform>().rect.size;
        // Subtracting half the container size measures the target from the container's centre,
        // which matches the local position when the container's pivot is centred. Example: in a
        // 200 by 200 container the music target (175, 45) becomes (75, −55), and the hide target
        // zero becomes (−100, −100), the corner itself.
        var moveDistance = new Vector2(containerSize.x / -2f, containerSize.y / -2f);
        var delta = anchoredPos + moveDistance;
        gButton.transform.DOLocalMove(delta, 0.25f).SetEase(easeType).Play().OnComplete(callback);

    }

    public void OnHomeButtonClicked()
    {
        popupCommand.Execute(PopupType.QUIT_LEVEL);
        HideSettings();
    }

    public void OnSFXButtonToggled()
    {
        if (toggleSFX.isOn)
        {
            AudioSFX.SetMuted(true);
        }
        else
        {
            AudioSFX.SetMuted(false);
        }
    }

    public void OnBGMButtonToggled()
    {
        if (toggleBGM.isOn)
        {
            AudioBGM.SetMuted(true);
        }
        else
        {
            AudioBGM.SetMuted(false);
        }
    }

    public void Enable()
    {
        // Only the Button component is switched, so clicks stop while the button stays visible.
        bSettings.enabled = true;
    }

    public void Disable()
    {
        bSettings.enabled = false;
    }
    #endregion
}
