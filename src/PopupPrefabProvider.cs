/*
 * Loads a popup prefab from Resources using the IPopup prefab folder joined with the enum name. A
 * missing asset, or one that is not a GameObject, gives null.
 */
using System;
using System.IO;
using UnityEngine;

public class PopupPrefabProvider
{
	[Inject]
	public AssetPathProvider assetPathProvider { get; set; }

	public GameObject fetch(PopupType popupType)
	{
		string prefabFolderPath = assetPathProvider.getPrefabPath(typeof(IPopup));
		string fileName = Enum.GetName(typeof(PopupType), popupType);
		string path = Path.Combine(prefabFolderPath, fileName);
		GameObject asset = Resources.Load(path) as GameObject;

		return asset;
	}
}
