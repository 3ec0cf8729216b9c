/*
 * Builds one toggle item per hand booster from a prefab, files it under the portrait or landscape
 * parent, and keeps a map from booster type to the created object so later calls can reach each
 * item. Creation is two-staged: onHandBoosterAssetCreated instantiates and records the object at
 * once, and a coroutine parents it, waits for the end of the frame, then initialises its
 * HandBoosterAssetView with the matching icon, amount and the list's current enabled flag. The
 * list's own enabled flag is shared state: onGridEnabled and onEnabledOnly set it and push it to
 * every mapped item, and items created afterwards start with it.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public sealed class HandBoosterAssetListView : View
{
	/// <summary>
	/// Used only as the initial capacity of the type-to-object map.
	/// </summary>
	private const int HAND_BOOSTER_COUNT = ViewConstant.HAND_BOOSTER_COUNT;

	/// <summary>
	/// Serialized so the four icons can be assigned per booster in the inspector; a booster type
	/// with no field here gets a null icon.
	/// </summary>
	[Serializable]
	private struct HandBoosterSprites
	{
		public Sprite fox;
		public Sprite bird;
		public Sprite octopus;
		public Sprite superColor;
	}

	[SerializeField]
	private GameObject Prefab;

	[SerializeField]
	private GameObject portraitParent;

	[SerializeField]
	private GameObject landscapeParent;

	[SerializeField]
	private HandBoosterSprites boosterSprites;

	/// <summary>
	/// One entry per booster type, keyed through BoosterTypeComparer rather than the default
	/// comparer. Entries are never removed, so a value may later be a destroyed object, which is
	/// why readers null-check it.
	/// </summary>
	private Dictionary<BoosterType, GameObject> handBoosterAssetMap = new Dictionary<BoosterType, GameObject>(HAND_BOOSTER_COUNT, new BoosterTypeComparer());

	public void onHandBoosterAssetCreated(BoosterType target, int amount)
	{
		// Without a usable prefab nothing is created or recorded, so later lookups for this type
		// return null.
		GameObject prefab = getPrefab();
		if(prefab != null)
		{
			GameObject instance = UnityEngine.Object.Instantiate(prefab);
			// Recorded before the coroutine runs, so lookups in the same frame already find the
			// object even though its view is not yet initialised. A repeat call for the same type
			// replaces the entry with the newest object.
			handBoosterAssetMap[target] = instance;
			StartCoroutine(initItem(instance, target, amount));
		}
	}

	/// <summary>
	/// Hands both orientation parents to the item's OrientationAnchor and picks the one for its
	/// current orientation. Any other orientation value, a missing anchor or a missing parent
	/// leaves the item under this view's own object.
	/// </summary>
	private GameObject setItemParent(GameObject item)
	{
		GameObject parent = this.gameObject;
		OrientationAnchor orientation = item.GetComponent<OrientationAnchor>();
		if(orientation != null)
		{
			orientation.portraitParent = portraitParent;
			orientation.landscapeParent = landscapeParent;
			if(orientation.screenOrientation == ScreenOrientation.Portrait)
			{
				if(orientation.portraitParent != null)
				{
					parent = orientation.portraitParent;
					// Joining the parent's ToggleGroup keeps at most one booster toggle switched
					// on within that parent.
					item.GetComponent<Toggle>().group = parent.GetComponent<ToggleGroup>();
				}
			}
			else if(orientation.screenOrientation == ScreenOrientation.Landscape)
			{
				if(orientation.landscapeParent != null)
				{
					parent = orientation.landscapeParent;
					item.GetComponent<Toggle>().group = parent.GetComponent<ToggleGroup>();
				}
			}
		}

		if(parent != null)
		{
			item.transform.SetParent(parent.transform);
			// SetParent keeps the world transform by default, which changes local scale under a
			// scaled parent, so scale is reset to one here.
			item.transform.localScale = Vector3.one;
		}

		return parent;
	}

	private GameObject getPrefab()
	{
		GameObject prefab = null;

		if(this.Prefab != null)
		{
			HandBoosterAssetView component = this.Prefab.GetComponent<HandBoosterAssetView>();
			if(component != null)
			{
				prefab = this.Prefab;
			}
		}

		return prefab;
	}

	/// <summary>
	/// The item is parented straight away, but its view is only set up after the end-of-frame wait,
	/// so until then it still carries the NONE booster type and default visuals.
	/// </summary>
	private IEnumerator initItem(GameObject instance, global::BoosterType target, int amount)
	{
		setItemParent(instance);
		yield return new WaitForEndOfFrame();

		HandBoosterAssetView handBoosterAssetView = instance.GetComponent<HandBoosterAssetView>();
		if(handBoosterAssetView != null)
		{
			Sprite iconSprite = null;

			switch(target)
			{
			case BoosterType.FOX:
				iconSprite = boosterSprites.fox;
				break;
			case BoosterType.BIRD:
				iconSprite = boosterSprites.bird;
				break;
			case BoosterType.OCTOPUS:
				iconSprite = boosterSprites.octopus;
				break;
			case BoosterType.SUPER_COLOR:
				iconSprite = boosterSprites.superColor;
				break;
			}

			// Passing this.enabled makes an item created after onGridEnabled(false) start disabled
			// like the rest.
			handBoosterAssetView.init(target, iconSprite, amount, this.enabled);
		}
	}

	/// <summary>
	/// Also stores the flag on the list itself, so items still waiting in initItem pick up the same
	/// state.
	/// </summary>
	public void onGridEnabled(bool enable)
	{
		this.enabled = enable;

		int view_length = handBoosterAssetMap.Count();
        for (int i = 0; i < view_length; ++i)
        {
			// Destroyed objects compare equal to null in Unity, so such entries are skipped
			// instead of throwing.
			GameObject instance = handBoosterAssetMap.Values.ElementAt(i);
			if(instance != null)
			{
				HandBoosterAssetView handBoosterAssetView = instance.GetComponent<HandBoosterAssetView>();
				if(handBoosterAssetView)
				{
					handBoosterAssetView.setEnabled(enable);
				}
			}
        }
	}

	/// <summary>
	/// Re-enables the list but leaves only the item whose booster matches target clickable; for
	/// example with FOX every other item gets setEnabled(false).
	/// </summary>
	public void onEnabledOnly(global::BoosterType target)
	{
		this.enabled = true;

		int view_length = handBoosterAssetMap.Count();
        for (int i = 0; i < view_length; ++i)
        {
			GameObject instance = handBoosterAssetMap.Values.ElementAt(i);
			if(instance != null)
			{
				HandBoosterAssetView handBoosterAssetView = instance.GetComponent<HandBoosterAssetView>();
				if(handBoosterAssetView)
				{
					handBoosterAssetView.setEnabled(handBoosterAssetView.BoosterType == target);
				}
			}
        }
	}

	/// <summary>
	/// Returns null both when the type was never created and when its object has since been
	/// destroyed.
	/// </summary>
	public HandBoosterAssetView getHandBoosterAssetView(BoosterType target)
	{
		HandBoosterAssetView result = null;
		GameObject instance;
		if(handBoosterAssetMap.TryGetValue(target, out instance) && instance != null)
		{
			result = instance.GetComponent<HandBoosterAssetView>();
		}

		return result;
	}

	/// <summary>
	/// An amount for a type with no item is ignored.
	/// </summary>
	public void onHandBoosterAssetAmountChanged(BoosterType target, int amount)
	{
		HandBoosterAssetView handBoosterAssetView = getHandBoosterAssetView(target);
		if(handBoosterAssetView)
		{
			handBoosterAssetView.onAssetAmountChanged(amount);
		}
	}

	/// <summary>
	/// Only recolours the item's background via setSelected; the toggle state is left unchanged.
	/// </summary>
	public void onHandBoosterSelected(BoosterType target, bool selected)
	{
		HandBoosterAssetView handBoosterAssetView = getHandBoosterAssetView(target);
		if(handBoosterAssetView)
		{
			handBoosterAssetView.setSelected(selected);
		}
	}
}
