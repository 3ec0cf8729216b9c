/*
 * Holds the life meter widgets and their setters. A number and the infinity sign are shown one at
 * a time: setting the amount text hides the infinity object, and showing infinity clears the text.
 * gInfinity may be left unassigned, and both checks then skip it.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

using TMPro;

public class LifeMeterView : View
{
    public TextMeshProUGUI txtLifeAmount;
    public TextMeshProUGUI txtTime;
    public GameObject gAddSign;
    public GameObject gInfinity;

    public void SetLifeAmountText(string str)
    {
        txtLifeAmount.text = str;

        if (gInfinity)
        {
            gInfinity.SetActive(false);
        }
    }

    public void SetTimeText(string str)
    {
        txtTime.text = str;
    }

    public void HidePlusSign()
    {
        gAddSign.SetActive(false);
    }

    public void ShowPlusSign()
    {
        gAddSign.SetActive(true);
    }

    public void ShowInfinitySign()
    {
        if (gInfinity)
        {
            gInfinity.SetActive(true);
        }

        txtLifeAmount.text = System.String.Empty;
    }
}
