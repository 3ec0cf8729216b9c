/*
 * Drives a single booster toggle: shows its icon and count, lets the player pick it when it has
 * stock, and forwards a pick to the selection command. It observes two subjects from Start until
 * OnDestroy; a booster-asset change for its own type refreshes the count and runs the sync
 * command, and a purchase-congrats notice for its type switches the toggle on and issues the
 * selection. The booster type stays NONE until init is called, so notifications only match after
 * that.
 */
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class HandBoosterAssetView : MatchGameViewAbstract, ObserverInterface
{
	[SerializeField]
	private TextMeshProUGUI text;

	[SerializeField]
	private Color DefaultColor;

	[SerializeField]
	private Color SelectionColor;

	[SerializeField]
	private GameObject gAmount;

	[SerializeField]
	private GameObject gAdd;

	[SerializeField]
	private SFX sfx;

	/// <summary>
	/// Compared with each subject's booster type to decide whether a notification concerns this
	/// item.
	/// </summary>
	private BoosterType boosterType;

	public BoosterType BoosterType
	{
		get
		{
			return this.boosterType;
		}
	}

	private Toggle toggle;
	private int amount;

	[Inject]
	public HandBoosterSelectCommand handBoosterSelectCommand
	{
		get;
		set;
	}

	[Inject]
	public PlayerBoosterAsset playerBoosterAsset
	{
		get;
		set;
	}

	[Inject]
	public HandBoosterSyncCommand handBoosterSyncCommand
	{
		get;
		set;
	}

	[Inject]
	public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand
	{
		get;
		set;
	}

	/// <summary>
	/// Starts as NONE so notifications that arrive before init match no real booster.
	/// </summary>
	public HandBoosterAssetView()
	{
		this.boosterType = BoosterType.NONE;
	}

	protected override void Awake()
	{
		base.Awake();
		this.toggle = GetComponent<Toggle>();
	}

	protected override void Start()
	{
		base.Start();

		// Attached in Start and detached in OnDestroy, so every attach has a matching detach for
		// the object's lifetime.
		this.playerBoosterAsset.Attach(this);
		this.popupBoosterPurchaseCongratsCommand.Attach(this);
	}

	protected override void OnDestroy()
	{
		this.playerBoosterAsset.Detach(this);
		this.popupBoosterPurchaseCongratsCommand.Detach(this);
		base.OnDestroy();
	}

	/// <summary>
	/// The type is set first so notifications match this booster from now on; UpdateAmount runs
	/// last and also forces the toggle off.
	/// </summary>
	internal void init(BoosterType theViewBooster, Sprite sprite, int amount, bool enabled)
	{
		this.boosterType = theViewBooster;
		this.setImageSprite(sprite);
		this.setEnabled(enabled);
		this.setSelected(false);
		this.UpdateAmount(amount);
	}

	internal void setText(string value)
	{
		this.text.text = value;
	}

	internal void setImageSprite(Sprite sprite)
	{
		// The icon is applied through overrideSprite on the toggle's target graphic, so the
		// toggle's target graphic must be an Image.
		Image image = this.toggle.targetGraphic as Image;
		image.overrideSprite = sprite;
	}

	/// <summary>
	/// Ignored while disabled. A selected toggle can always be switched off, but it only switches
	/// on with stock above zero; the selection command runs either way, so it fires even when a
	/// zero-stock click leaves the toggle off.
	/// </summary>
	public void OnSelect()
	{
		if(this.enabled)
		{
			if(this.toggle.isOn)
			{
				this.toggle.isOn = false;
			}
			else if(amount > 0)
			{
				this.toggle.isOn = true;
			}

			this.onViewClicked();

			if(this.sfx)
			{
				this.sfx.PlaySound();
			}
		}
	}

	/// <summary>
	/// Hides the count badge while the toggle is on and shows it again when off; with zero stock
	/// the badge stays hidden as set by UpdateAmount.
	/// </summary>
	public void OnToggle()
	{
		if(amount > 0)
		{
			if(this.toggle.isOn)
			{
				this.gAmount.SetActive(false);
			}
			else
			{
				this.gAmount.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Zero swaps the count badge for the add badge; any other value, including a negative one,
	/// shows the count. The toggle is always reset to off, so a stock change drops any current
	/// selection.
	/// </summary>
	public void UpdateAmount(int amount)
	{
		this.amount = amount;

		if(amount == 0)
		{
			this.gAdd.SetActive(true);
			this.gAmount.SetActive(false);
		}
		else
		{
			this.gAdd.SetActive(false);
			this.gAmount.SetActive(true);
		}

		this.setText(amount.ToString());
		this.toggle.isOn = false;
	}

	public void setEnabled(bool enable)
	{
		this.enabled = enable;
	}

	public void onAssetAmountChanged(int amount)
	{
		UpdateAmount(amount);
	}

	public void setSelected(bool selected = true)
	{
		Image image = this.GetComponent<Image>();
		if(image != null)
		{
			image.color = selected ? SelectionColor : DefaultColor;
		}
	}

	private void onViewClicked()
	{
		if(this.enabled)
		{
			this.handBoosterSelectCommand.Execute(this.boosterType);
		}
	}

	/// <summary>
	/// A booster-asset change for this type refreshes the count, which turns the toggle off, then
	/// runs the sync command for this type.
	/// </summary>
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if(theChangedSubject == playerBoosterAsset && playerBoosterAsset.GetBoosterType() == this.boosterType)
		{
			UpdateAmount(playerBoosterAsset.GetAmount());
			handBoosterSyncCommand.Execute(this.boosterType);
		}
		else if(theChangedSubject == popupBoosterPurchaseCongratsCommand && popupBoosterPurchaseCongratsCommand.GetBoosterType() == this.boosterType)
		{
			// Switched on without the stock check in OnSelect, then the selection command runs if
			// this item is enabled.
			this.toggle.isOn = true;
			this.onViewClicked();
		}
	}
}
