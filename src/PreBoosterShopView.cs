/*
 * Pre-level booster offer popup: Show fills the description, icon and booster item's amount and
 * gem price for one of three booster types, then opens with the base class's aligned animation.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PreBoosterShopView : PopupView
{
	public Image imgIcon;
	public TextMeshProUGUI txtDescription;

	public Sprite sprExtraMoves;
	public Sprite sprStripeBombs;
	public Sprite sprSuperColors;

	public BoosterItemView boosterItemView;

	public void Show(BoosterType boosterType)
	{
		// Any other booster type leaves the previous text, icon and prices in place but still
		// opens the popup.
		if (boosterType == BoosterType.PRE_LEVEL_EXTRA_MOVES)
		{
			txtDescription.text = "Start the match\nwith five extra moves!";
			imgIcon.sprite = sprExtraMoves;
			imgIcon.SetNativeSize();
			boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(65);
		}	
		else if (boosterType == BoosterType.PRE_LEVEL_STRIPE_BOMBS)
		{
			txtDescription.text = "Start the match\nwith three stripe shells!";
			imgIcon.sprite = sprStripeBombs;
			imgIcon.SetNativeSize();
			boosterItemView.SetAmount(3);
			boosterItemView.SetGemAmount(50);
		}
		else if (boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS)
		{
			txtDescription.text = "Start the match\nwith two super colors!";
			imgIcon.sprite = sprSuperColors;
			imgIcon.SetNativeSize();
			boosterItemView.SetAmount(1);
			boosterItemView.SetGemAmount(70);
		}

		base.Show();
	}
}
