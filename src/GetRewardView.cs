/*
 * Popup that shows a message; the text is set after Show, and claiming only closes it.
 */
using TMPro;

using UnityEngine;

public class GetRewardView : PopupView
{
    public TextMeshProUGUI txtMessage;

    public void Show(string text) {
        this.Show();

        txtMessage.text = text;
    }

    public void OnClaim() {
        this.OnCancel();
    }
}
