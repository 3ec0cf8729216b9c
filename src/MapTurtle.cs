/*
 * Sets the dialog text, then after half a second pops the bubble from zero to 1.2 scale.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class MapTurtle : MonoBehaviour {
	public TextMeshPro txtDialog;
	public GameObject gDialog;

	public void ShowNewText(string str)
	{
		txtDialog.text = str;
		gDialog.transform.localScale = Vector3.zero;
		DOTween.Sequence().SetDelay(0.5f)
			.Append(gDialog.transform.DOScale(Vector3.one * 1.2f, 0.25f)
				.SetEase(Ease.OutBack));
	}
}
