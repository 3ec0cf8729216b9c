/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;

public class MapCoinPotView : MonoBehaviour
{
}
