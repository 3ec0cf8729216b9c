using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The water prefab laid over a track cell, one for each direction the track runs.
/// </summary>
public sealed class WaterCellPrefabProvider : PrefabProviderAbstract
{
    private const CellType TRACK_DIR_FILTER = CellType.TRACK_UPWARD | CellType.TRACK_DOWNWARD | CellType.TRACK_LEFTWARD | CellType.TRACK_RIGHTWARD;

    private Dictionary<CellType, GameObject> prefabMap = new Dictionary<CellType, GameObject>(default(CellTypeComparer));

    [PostConstruct]
    public void postConstruct()
    {
        prefabMap.Add(CellType.TRACK_UPWARD, LoadPrefab("cell-water-upward"));
        prefabMap.Add(CellType.TRACK_DOWNWARD, LoadPrefab("cell-water-downward"));
        prefabMap.Add(CellType.TRACK_LEFTWARD, LoadPrefab("cell-water-leftward"));
        prefabMap.Add(CellType.TRACK_RIGHTWARD, LoadPrefab("cell-water-rightward"));
    }

    /// <summary>
    /// Only the direction bits are kept for lookup. A cell with no known direction, or a missing
    /// prefab, gets the default prefab, which is null here.
    /// </summary>
    public void fetch(CellType cellType, out GameObject prefab)
    {
        cellType &= TRACK_DIR_FILTER;
        if (!prefabMap.TryGetValue(cellType, out prefab) || prefab == null)
        {
            fetch(out prefab);
        }
    }
}
