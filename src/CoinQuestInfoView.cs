/*
 * Popup that shows coin-quest progress as the given amount over a fixed 15; OnLetsGo runs the
 * injected command and then closes.
 */
using TMPro;

using UnityEngine;

public class CoinQuestInfoView : PopupView
{
    public TextMeshProUGUI txtLevelProress;

    [Inject]
    public LetsGoCoinQuestCommand letsGoCoinQuestCommand { get; set; }

    public void Show(int candyCaneAmount) {
        txtLevelProress.text = candyCaneAmount.ToString() + " / 15";
        this.Show();
    }

    public void OnLetsGo() {
        letsGoCoinQuestCommand.Execute();
        this.OnCancel();
    }
}
