/*
 * Loads the grid layer prefab named layer-view from the resource folder the path provider gives
 * for ElementLayer; init reports whether loading succeeded, and Prefab stays null until then or on
 * failure.
 */
using UnityEngine;

public class GridLayerPrefabProvider {
    private GameObject prefab;

    [Inject]
    public AssetPathProvider assetPathProvider { get; set; }

    public GameObject Prefab {
        get {
            return prefab;
        }
    }

    public GridLayerPrefabProvider() {
        prefab = null;
    }

    [PostConstruct]
    public bool init() {
        string prefabPath = assetPathProvider.getPrefabPath(typeof(ElementLayer));
		prefabPath = System.IO.Path.Combine(prefabPath, "layer-view");
        prefab = Resources.Load<GameObject>(prefabPath);
        return prefab != null;
    }
}
