/*
 * One row in a list of friend app requests. Init stores the request ID, friend ID and action type,
 * and sets the icon and text for SEND_LETTER or SEND_LIFE; any other type leaves them unchanged.
 * Rows start selected, and tapping toggles the check marks and shrinks or restores the row's
 * scale. The getters expose the stored IDs, the type and the selection for whoever processes the
 * list.
 */
using DG.Tweening;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class FacebookFriendAppRequestView : MonoBehaviour
{
    public Image avatar;
    public TextMeshProUGUI textDescription;
    public GameObject gIconLife;
    public GameObject gIconLetter;
    public GameObject gCheckSelected;
    public GameObject gCheckUnselected;

    bool isSelected = true;

    /// <summary>
    /// The base scale for selection feedback; call SetStartingScale before toggling so deselect
    /// shrinks to 95% of the right value.
    /// </summary>
    float startingScale = 1;

    string requestid = string.Empty;
    string fbid = string.Empty;
    ActionType actionType = ActionType.NONE;

    public void Init(string requestid, string fbid, string fbname, Sprite sprite, ActionType actionType) {
        this.requestid = requestid;
        this.fbid = fbid;
        this.actionType = actionType;

        switch (actionType) {
        case ActionType.SEND_LETTER:
            gIconLife.SetActive(false);
            gIconLetter.SetActive(true);
            textDescription.text = fbname + " needs help!\nSend a free life!";
            break;
        case ActionType.SEND_LIFE:
            gIconLife.SetActive(true);
            gIconLetter.SetActive(false);
            textDescription.text = fbname + " sent you a life!";
            break;
        }

        SetAvatar(sprite);
    }

    public void SetStartingScale(float f) {
        startingScale = f;
        this.transform.localScale = Vector3.one * f;
    }

    public void OnSelect() {
        isSelected = !isSelected;
        if (isSelected) {
            gCheckSelected.SetActive(true);
            gCheckUnselected.SetActive(false);
    
            DOTween.Sequence()
                   .Append(this.transform.DOScale(startingScale, 0.1f).SetEase(Ease.OutBack));
        } else {
            gCheckSelected.SetActive(false);
            gCheckUnselected.SetActive(true);
    
            DOTween.Sequence()
                   .Append(this.transform.DOScale(startingScale * 0.95f, 0.1f).SetEase(Ease.OutSine));
        }
    }

    public void SetAvatar(Sprite sprite) {
        // A null sprite keeps the avatar already shown.
        if (sprite != null) {
            avatar.sprite = sprite;
        }
    }

    public bool GetSelected() {
        return isSelected;
    }

    public string GetRequestID() {
        return requestid;
    }

    public string GetFacebookID() {
        return fbid;
    }

    public ActionType GetActionType() {
        return actionType;
    }
}
