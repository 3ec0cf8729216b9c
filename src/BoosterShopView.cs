/*
 * Fills the booster shop popup for the last chosen booster type: its description, three icons and
 * three pack sizes with gem prices. The gem meter is shown on Show and hidden on Hide. A type
 * outside the four handled branches leaves the previous contents in place.
 */
using UnityEngine;
using strange.extensions.context.api;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public sealed class BoosterShopView : PopupView 
{
	//The last tapped button's booster type
	public static BoosterType boosterType;
	public static int boosterAmount;

	public Image imgIcon1;
	public Image imgIcon2;
	public Image imgIcon3;
	public TextMeshProUGUI txtDescription;
	public Sprite sprInGameHummer;
	public Sprite sprInGameStripeHorizontal;
	public Sprite sprInGameStripeVertical;
	public Sprite sprInGameSuperColor;
	public BoosterItemView boosterItemView1;
	public BoosterItemView boosterItemView2;
	public BoosterItemView boosterItemView3;

	public override void Show(TweenCallback callBack = null) 
	{
		SetGemMeterVisible (true);

		// Every type offers 3, 5 and 10 boosters. For FOX the prices are 50, 75 and 135 gems, so
		// the per-booster cost drops from about 16.7 to 13.5.
		if(boosterType == BoosterType.FOX)
		{
			txtDescription.text = "Foxy pounces to\nremove a single piece!";
			imgIcon1.sprite = sprInGameHummer;
			imgIcon2.sprite = sprInGameHummer;
			imgIcon3.sprite = sprInGameHummer;
			// SetNativeSize runs after each sprite swap so every image takes the new sprite's
			// pixel size.
			imgIcon1.SetNativeSize ();
			imgIcon2.SetNativeSize ();
			imgIcon3.SetNativeSize ();
			boosterItemView1.SetAmount (3);
			boosterItemView1.SetGemAmount (50);
			boosterItemView2.SetAmount (5);
			boosterItemView2.SetGemAmount (75);
			boosterItemView3.SetAmount (10);
			boosterItemView3.SetGemAmount (135);
		}
		else if(boosterType == BoosterType.BIRD)
		{
			txtDescription.text = "Horizontal stripe to\nremove a whole line!";
			imgIcon1.sprite = sprInGameStripeHorizontal;
			imgIcon2.sprite = sprInGameStripeHorizontal;
			imgIcon3.sprite = sprInGameStripeHorizontal;
			imgIcon1.SetNativeSize ();
			imgIcon2.SetNativeSize ();
			imgIcon3.SetNativeSize ();
			boosterItemView1.SetAmount (3);
			boosterItemView1.SetGemAmount (75);
			boosterItemView2.SetAmount (5);
			boosterItemView2.SetGemAmount (115);
			boosterItemView3.SetAmount (10);
			boosterItemView3.SetGemAmount (215);
		}
		else if(boosterType == BoosterType.OCTOPUS)
		{
			txtDescription.text = "Vertical stripe to\nremove a whole column!";
			imgIcon1.sprite = sprInGameStripeVertical;
			imgIcon2.sprite = sprInGameStripeVertical;
			imgIcon3.sprite = sprInGameStripeVertical;
			imgIcon1.SetNativeSize ();
			imgIcon2.SetNativeSize ();
			imgIcon3.SetNativeSize ();
			boosterItemView1.SetAmount (3);
			boosterItemView1.SetGemAmount (100);
			boosterItemView2.SetAmount (5);
			boosterItemView2.SetGemAmount (155);
			boosterItemView3.SetAmount (10);
			boosterItemView3.SetGemAmount (285);
		}
		else if(boosterType == BoosterType.SUPER_COLOR)
		{
			txtDescription.text = "Super color to\nremove a kind of color!";
			imgIcon1.sprite = sprInGameSuperColor;
			imgIcon2.sprite = sprInGameSuperColor;
			imgIcon3.sprite = sprInGameSuperColor;
			imgIcon1.SetNativeSize ();
			imgIcon2.SetNativeSize ();
			imgIcon3.SetNativeSize ();
			boosterItemView1.SetAmount (3);
			boosterItemView1.SetGemAmount (175);
			boosterItemView2.SetAmount (5);
			boosterItemView2.SetGemAmount (280);
			boosterItemView3.SetAmount (10);
			boosterItemView3.SetGemAmount (535);
		}
		// The base Show is called with the callBack argument.
		base.Show (callBack);
	}

	public override void Hide(TweenCallback callback = null) 
	{
		// Hides the gem meter before the base Hide, matching the Show that turned it on.
		SetGemMeterVisible (false);
		base.Hide (callback);
	}
}
