/*
 * One wheel slot; DailyBonusView picks the slot whose gCenter lies nearest the pointer.
 */
using DG.Tweening;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class DailyBonusRewardView : MonoBehaviour
{
    public int index;
    public GameObject gCenter;
}
