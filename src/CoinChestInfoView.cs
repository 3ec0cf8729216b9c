/*
 * Runs the coin chest popup. On start it reads the saved quest coin amount and enables the open
 * button only at 25 or more. Opening spends coins through the quest manager, plays the chest
 * animation and asks the rewards command for picks. It then times the sounds, the three flying
 * reward icons and the claim button with delayed DOTween sequences. Claim closes the popup.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CoinChestInfoView : PopupView
{
	public SkeletonGraphic sgChest;
	public GameObject gButtonOpen;
	public GameObject gButtonClaim;
	public Image imgShine;
	public ParticleSystem psOpen;
	public GameObject[] gItems;
	public AudioSource sfxOpen;
	public AudioSource[] sfxMatches;
	public TextMeshProUGUI txtAmount;
	public Image imgCoin;

	private int coinAmount = 0;
	
	[Inject]
	public GetRewardsFromCoinChestCommand getRewardsFromCoinChestCommand { get; set; }

	[Inject]
	public QuestManager questManager { get; set; }

	protected override void Start()
	{
		base.Start();

		// The key defaults to 0, so a player with no saved amount sees the greyed, disabled
		// button.
		coinAmount = PlayerPrefs.GetInt("QuestCoinAmount", 0);
		if (coinAmount >= 25)
		{
			sgChest.GetComponent<SpineGraphicPlayerWithInterval>().animationName = "Idle Jiggle";
		}
		else
		{
			sgChest.GetComponent<SpineGraphicPlayerWithInterval>().animationName = "Idle";
			gButtonOpen.GetComponent<Image>().color = Color.grey;
			gButtonOpen.GetComponent<Button>().enabled = false;
			gButtonOpen.GetComponent<ButtonClickEffect>().enabled = false;
			txtAmount.color = Color.grey;
			imgCoin.color = Color.grey;
		}		
	}

	public void OnOpen()
	{
		questManager.UseCoin(20);
		
		sgChest.GetComponent<SpineGraphicPlayerWithInterval>().StopAnimation();
		imgShine.gameObject.SetActive(true);	
		// The shine fades in over 1 s while the chest plays its Open animation.
		DOTween.Sequence().Append(imgShine.DOFade(1f, 1f));	
		
		DOTween.Sequence().SetDelay(0.05f).AppendCallback(() =>
		{
			psOpen.Play();
		});

		sgChest.AnimationState.SetAnimation(0, "Open", false);

		gButtonOpen.SetActive(false);

		// The picks must hold at least three entries, each a valid index into gItems whose object
		// has an Icon child.
		List<int> picks = getRewardsFromCoinChestCommand.Execute();		
		
		DOTween.Sequence().SetDelay(0.95f).AppendCallback(() =>
		{
			if (!AudioSFX.muted)
			{
				sfxOpen.Play();
			}

			for (int i = 0; i < 3; i++) // create three reward icons and animate them out of the chest one at a time
			{
				// Each icon starts at (0, 350) with zero scale, so it grows out of the chest.
				GameObject goPick = GameObject.Instantiate(gItems[picks[i]].transform.Find("Icon").gameObject, transform);
				goPick.transform.localPosition = new Vector3(0, 350);
				goPick.transform.localScale = Vector3.zero;

				// Copied into a per-iteration local so each delayed callback plays its own audio
				// source.
				AudioSource asFly = sfxMatches[i];
				
				DOTween.Sequence().SetDelay(i * 0.25f).AppendCallback(()=>
				{
					if (!AudioSFX.muted)
					{
						asFly.Play();
					}
				});
				DOTween.Sequence().SetDelay(i * 0.25f).Append(goPick.transform.DOScale(Vector3.one * 1.15f, 0.4f));
				// Staggered by 0.25 s per icon. Since i % 3 equals i here, targets are i=0 at
				// (-230, 540), i=1 at (0, 620) and i=2 at (230, 540).
				DOTween.Sequence().SetDelay(i * 0.25f).Append(goPick.transform.DOLocalMoveX(-230 + 230 * (i % 3), 1)).Join(goPick.transform.DOLocalMoveY(620 - 80 * Mathf.Abs(1 - i), 1).SetEase(Ease.OutBack));
			}			
		});

		// The claim button appears at 2.45 s, after the last icon (delay 0.95 + 0.5 s plus a 1 s
		// move) has landed.
		DOTween.Sequence().SetDelay(2.45f).AppendCallback(() =>
		{
			gButtonClaim.SetActive(true);
		});
	}

	public void OnClaim()
	{
		OnCancel();
	}
}
