/*
 * Chooses the prefab for a cell type. Track cells get the track prefab loaded after construction,
 * and every other type gets the base class's default prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CellPrefabProvider : PrefabProviderAbstract
{
    private Dictionary<CellType, GameObject> prefabMap = new Dictionary<CellType, GameObject>(default(CellTypeComparer));

    [Inject]
    public CellSpriteProvider cellSpriteProvider { get; set; }

    [PostConstruct]
    public void postConstruct()
    {
        defaultPrefab = LoadPrefab("cell");
        prefabMap.Add(CellType.TRACK, LoadPrefab("cell-track-view"));
    }

    public void fetch(CellType cellType, out GameObject prefab)
    {
        // Bits outside DEFAULT and TRACK are cleared first, so lookup depends on those flags
        // alone. If there is no map entry, or the loaded prefab is null, the parameterless fetch
        // supplies the prefab instead.
        cellType &= CellType.DEFAULT | CellType.TRACK;
        if (!prefabMap.TryGetValue(cellType, out prefab) || prefab == null)
        {
            fetch(out prefab);
        }
    }
}
