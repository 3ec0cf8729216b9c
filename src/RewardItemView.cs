/*
 * Shows a reward's amount text on a single TextMeshPro label.
 */
using TMPro;
using UnityEngine;
public class RewardItemView : MonoBehaviour
{
    public TextMeshProUGUI txtAmount;
    public void SetAmountText(string text)
    {
        txtAmount.text = text;
    }
}
