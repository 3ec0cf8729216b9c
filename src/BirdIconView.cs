/*
 * Shows one bird slot in the birdpedia, where the icon's color doubles as the lock flag: black
 * while locked, white once unlocked. Tapping a locked slot pops a hint bubble naming the bird's
 * island. Tapping an unlocked one stores its data in the static BirdpediaView.birdData and opens
 * the detail popup.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BirdIconView : View
{
	public TextMeshProUGUI txtName;
	public int index;

	public Image imgBird;
	public Vector2 vBirdOut;

	public GameObject gBubble;
	public TextMeshProUGUI txtBubble;

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public IPlayer player { get; set; }
	
	public void SetBird(BirdData birdData)
	{
		this.birdData = birdData;
		index = birdData.index;
		// The island list is indexed by the bird's own index, so it must contain an entry at that
		// position.
		txtBubble.text = "Find me on " + player.GetIslands()[index].Data.fullName + ".";
	}

	public void OnBirdSelected()
	{
		if (IsLocked())
		{
			ShowHint();			
		}
		else
		{
			BirdpediaView.birdData = birdData;
			popupCommand.Execute(PopupType.BIRDPEDIA_DETAIL);
		}
	}

	public void Locked()
	{
		imgBird.color = Color.black;
		txtName.text = string.Empty;
	}

	public void Unlocked()
	{
		imgBird.color = Color.white;
	}

	private bool IsLocked()
	{
		return imgBird.color != Color.white;
	}

	private void ShowHint()
	{
		// CancelInvoke drops a hide still pending from an earlier tap, so repeated taps restart
		// the full 1.25 s show-then-hide cycle.
		CancelInvoke();
		gBubble.SetActive(true);
		gBubble.transform.localScale = Vector3.zero;		
		Invoke("ShowBubble", 0);
		Invoke("HideBubble", 1.25f);
	}

	private void ShowBubble()
	{
		gBubble.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
	}

	private void HideBubble()
	{
		gBubble.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
	}

	private BirdData birdData;
}
