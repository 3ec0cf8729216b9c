/*
 * Purchase and reward confirmation popup. Each Show variant picks a sprite and message from a
 * booster type, a purchase record or a string key, then opens through the base Show with no
 * callback. Closing first runs any pending gem meter animation.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public sealed class PurchaseCongratsView : PopupView
{
	public Image imgIcon;
	public TextMeshProUGUI txtDescription;

	public Sprite sprLife;
	public Sprite sprGem;
	public Sprite sprUnlimited;

	public Sprite sprExtraMoves;
	public Sprite sprStripeBombs;
	public Sprite sprSuperColors;

	public Sprite sprInGameHummer;
	public Sprite sprInGameStripeHorizontal;
	public Sprite sprInGameStripeVertical;
	public Sprite sprInGameSuperColor;

	public void ShowLifeCongrats(int lifeAmount)
	{
		txtDescription.text = "You bought " + lifeAmount + " Hearts!";
		imgIcon.sprite = sprLife;
		imgIcon.SetNativeSize();

		base.Show();
	}

	public void ShowGemCongrats(GemItemData gemItemData)
	{
		// Booster wording is chosen whenever the boosters field is not null, even if it is empty.
		if (gemItemData.boosters != null)
		{
			txtDescription.text = "You bought " + gemItemData.amount + " Gems and Boosters!";
		}
		else
		{
			txtDescription.text = "You bought " + gemItemData.amount + " Gems!";
		}
		imgIcon.sprite = sprGem;
		imgIcon.SetNativeSize();

		base.Show();
	}

	public void ShowBoosterCongrats(BoosterType boosterType, int boosterAmount)
	{
		// A booster type not listed leaves the previous text and icon but still opens the popup.
		if (boosterType == BoosterType.PRE_LEVEL_EXTRA_MOVES)
		{
			txtDescription.text = "You bought " + boosterAmount + " Extra Moves!";
			imgIcon.sprite = sprExtraMoves;
			imgIcon.SetNativeSize();
		}	
		else if (boosterType == BoosterType.PRE_LEVEL_STRIPE_BOMBS)
		{
			txtDescription.text = "You bought " + boosterAmount + " Stripe Bombs!";
			imgIcon.sprite = sprStripeBombs;
			imgIcon.SetNativeSize();
		}
		else if (boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS)
		{
			txtDescription.text = "You bought " + boosterAmount + " Super Colors!";
			imgIcon.sprite = sprSuperColors;
			imgIcon.SetNativeSize();
		}
		else if (boosterType == BoosterType.FOX)
		{
			txtDescription.text = "You bought " + boosterAmount + " Hammer!";
			imgIcon.sprite = sprInGameHummer;
			imgIcon.SetNativeSize();
		}
		else if (boosterType == BoosterType.BIRD)
		{
			txtDescription.text = "You bought " + boosterAmount + " Horizontal Stripes!";
			imgIcon.sprite = sprInGameStripeHorizontal;
			imgIcon.SetNativeSize();
		}
		else if (boosterType == BoosterType.OCTOPUS)
		{
			txtDescription.text = "You bought " + boosterAmount + " Vertical Stripes!";
			imgIcon.sprite = sprInGameStripeVertical;
			imgIcon.SetNativeSize();
		}
		else if (boosterType == BoosterType.SUPER_COLOR)
		{
			txtDescription.text = "You bought " + boosterAmount + " Super Colors!";
			imgIcon.sprite = sprInGameSuperColor;
			imgIcon.SetNativeSize();
		}			

		base.Show();
	}

	public void ShowBirdpediaRewardCongrats(string strIcon, string description)
	{
		// Keys are compared exactly and case-sensitively. An unknown key keeps the previous icon,
		// but the description is still replaced.
		if (strIcon == "Gem")
		{
			imgIcon.sprite = sprGem;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Hummer")
		{
			imgIcon.sprite = sprInGameHummer;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Super")
		{
			imgIcon.sprite = sprInGameSuperColor;
			imgIcon.SetNativeSize();
		}

		txtDescription.text = description;
		Show();
	}

	public void ShowDailyWheelRewardCongrats(string strIcon, string description)
	{
		// Same pattern as the Birdpedia variant, with a different key set: "Fox", "Bird" and
		// "Octopus" map to the in-game booster sprites.
		if (strIcon == "Gem")
		{
			imgIcon.sprite = sprGem;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Unlimited")
		{
			imgIcon.sprite = sprUnlimited;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Fox")
		{
			imgIcon.sprite = sprInGameHummer;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Bird")
		{
			imgIcon.sprite = sprInGameStripeHorizontal;
			imgIcon.SetNativeSize();
		}
		else if (strIcon == "Octopus")
		{
			imgIcon.sprite = sprInGameStripeVertical;
			imgIcon.SetNativeSize();
		}

		txtDescription.text = description;
		Show();
	}

	public override void OnCancel(TweenCallback callback)
	{
		// Runs the meter's pending animation before the slide-out begins, so it plays while this
		// popup leaves.
		GemMeterExecutePendingAnimationIfAny();

		base.OnCancel(callback);
	}
}
