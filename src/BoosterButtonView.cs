/*
 * Base for a pre-level booster toggle that tracks the owned amount of one booster type through two
 * observed subjects. When the amount arrives, a count badge is shown while the toggle is off, or
 * an add icon when none are owned. A click turns the booster off, turns it on if any are owned, or
 * otherwise opens the booster shop for this type. A purchase confirmation for this type switches
 * it on. After Lock, amount updates are ignored.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class BoosterButtonView : View, ObserverInterface
{
	private BoosterType boosterType;

	[SerializeField]
	private GameObject gameObjectAmount;

	[SerializeField]
	private TextMeshProUGUI textAmount;

	[SerializeField]
	private GameObject gameObjectAdd;

	[SerializeField]
	private SFX sfx;

	[SerializeField]
	private Material mGrey;

	internal Toggle toggle;

	private int amount = 0;

	private bool isLocked = false;

	/// <summary>
	/// Subclasses pass the booster type that this button filters notifications by.
	/// </summary>
	public BoosterButtonView(BoosterType boosterType)
	{
		this.boosterType = boosterType;
	}

	[Inject]
	public PreLevelBoosterEnableCommand preLevelBoosterEnableCommand { get; set; }

	[Inject]
	public PopupCommand popupCommand { get; set; }

	[Inject]
	public PlayerBoosterAsset playerBoosterAsset { get; set; }

	[Inject]
	public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }

	protected override void Awake()
	{
		base.Awake();

		toggle = GetComponent<Toggle>();

		// Both attachments are undone in OnDestroy.
		playerBoosterAsset.Attach(this);
		popupBoosterPurchaseCongratsCommand.Attach(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		playerBoosterAsset.Detach(this);
		popupBoosterPurchaseCongratsCommand.Detach(this);
	}

	private void UpdateAmount(int newAmount)
	{
		// Once locked, amounts from later notifications are dropped and the badges stay hidden.
		if (isLocked) return;

		amount = newAmount;

		textAmount.text = amount.ToString();

		// The badge is hidden while the toggle is on, and the add icon only appears at zero.
		if (amount > 0)
		{
			if (toggle.isOn)
			{
				gameObjectAmount.SetActive(false);				
			}
			else
			{
				gameObjectAmount.SetActive(true);
			}

			gameObjectAdd.SetActive(false);
		}
		else
		{
			gameObjectAmount.SetActive(false);
			gameObjectAdd.SetActive(true);
		}
	}

	public void OnClick()
	{		
		if (toggle.isOn)
		{
			toggle.isOn = false;
			preLevelBoosterEnableCommand.Execute(boosterType, false);
		}
		else
		{						
			if (amount > 0)
			{
				toggle.isOn = true;
				preLevelBoosterEnableCommand.Execute(boosterType, true);
			}
			else
			{				
				// The shop reads the static booster type to know which booster to offer.
				BoosterShopView.boosterType = boosterType;
				popupCommand.Execute(PopupType.PRE_BOOSTER_SHOP);
			}
		}

		if (sfx)
		{
			sfx.PlaySound();
		}
	}

	public void OnToggle()
	{
		// At zero the add icon is showing, so the badge is left hidden.
		if (amount > 0)
		{
			if (toggle.isOn)
			{
				gameObjectAmount.SetActive(false);
			}
			else
			{
				gameObjectAmount.SetActive(true);
			}
		}
	}

	public void Lock()
	{
		gameObjectAmount.SetActive(false);
		gameObjectAdd.SetActive(false);

		// The toggle is disabled but keeps its current isOn value.
		toggle.enabled = false;

		Image[] images = GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			image.material = mGrey;
			// Turning off raycasts stops the greyed images from receiving clicks.
			image.raycastTarget = false;
		}

		isLocked = true;
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{		
		if (theChangedSubject == playerBoosterAsset && playerBoosterAsset.GetBoosterType() == boosterType)
		{			
			UpdateAmount(playerBoosterAsset.GetAmount());
		}
		else if (theChangedSubject == popupBoosterPurchaseCongratsCommand && popupBoosterPurchaseCongratsCommand.GetBoosterType() == boosterType)
		{
			// A purchase of this booster switches it on at once, as if the player had clicked it
			// with stock.
			toggle.isOn = true;
			preLevelBoosterEnableCommand.Execute(boosterType, true);
		}
	}
}
