using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Element views made from the prefab of each element type (prefab/ plus a name of ViewConstant)
/// and kept for reuse once the grid is done with them.
/// </summary>
public sealed class ElementObjectPool
{
    /// <summary>
    /// Types not listed use the default view, which draws the type's sprite.
    /// </summary>
    private static readonly Dictionary<ElementType, string> prefabNames = new Dictionary<ElementType, string>
    {
        { ElementType.BOOSTER_STRIPE_VERTICAL, ViewConstant.ELEMENT_BOOSTER_STRIPE_VERTICAL_VIEW_PREFAB },
        { ElementType.BOOSTER_STRIPE_HORIZONTAL, ViewConstant.ELEMENT_BOOSTER_STRIPE_HORIZONTAL_VIEW_PREFAB },
        { ElementType.BOOSTER_DIAGONALS, ViewConstant.ELEMENT_BOOSTER_STRIPE_DIAGONAL_VIEW_PREFAB },
        { ElementType.BOOSTER_SQUARE, ViewConstant.ELEMENT_BOOSTER_SQUARE_VIEW_PREFAB },
        { ElementType.BOOSTER_SUPER_COLOR, ViewConstant.ELEMENT_BOOSTER_RAINBOW_VIEW_PREFAB },
        { ElementType.JELLY, ViewConstant.ELEMENT_JELLY_VIEW_PREFAB },
        { ElementType.BLOCKER_BUSH, ViewConstant.ELEMENT_BUSH_VIEW_PREFAB },
        { ElementType.BLOCKER_STONE, ViewConstant.ELEMENT_STONE_VIEW_PREFAB },
        { ElementType.SINKER_TURTLE, ViewConstant.ELEMENT_TURTLE_VIEW_PREFAB },
        { ElementType.CAGE, ViewConstant.ELEMENT_CAGE_VIEW_PREFAB },
        { ElementType.STEELCAGE, ViewConstant.ELEMENT_STEEL_CAGE_VIEW_PREFAB },
        { ElementType.BLOCKER_DJEMBE_DRUM, ViewConstant.ELEMENT_DJEMBE_DRUM_VIEW_PREFAB },
        { ElementType.BLOCKER_CHARGING_FLOWER, ViewConstant.ELEMENT_CHARGING_FLOWER_VIEW_PREFAB },
        { ElementType.BEE, ViewConstant.ELEMENT_BEE_VIEW_PREFAB },
        { ElementType.BEE_HONEY, ViewConstant.ELEMENT_HONEY_VIEW_PREFAB },
        { ElementType.COLOR_FLOWER, ViewConstant.ELEMENT_FLOWER_COLOR_VIEW_PREFAB },
        { ElementType.CLAM, ViewConstant.ELEMENT_CLAM_VIEW_PREFAB },
        { ElementType.COLOR_CHANGING, ViewConstant.ELEMENT_COLOR_CHANGING_VIEW_PREFAB },
        { ElementType.CHARGING_CRYSTAL, ViewConstant.ELEMENT_CHARGING_CRYSTAL_VIEW_PREFAB },
        { ElementType.SURPRISE_BOX, ViewConstant.ELEMENT_SURPRISE_BOX_VIEW_PREFAB },
        { ElementType.ICE, ViewConstant.ELEMENT_ICE_VIEW_PREFAB },
        { ElementType.ICE_GENERATOR, ViewConstant.ELEMENT_ICE_GENERATOR_VIEW_PREFAB },
        { ElementType.EGG_NEST, ViewConstant.ELEMENT_NEST_VIEW_PREFAB },
        { ElementType.EGG, ViewConstant.ELEMENT_NEST_EGG_VIEW_PREFAB },
        { ElementType.CHEST, ViewConstant.ELEMENT_CHEST_VIEW_PREFAB },
        { ElementType.KAKAPO, ViewConstant.ELEMENT_KAKAPO_VIEW_PREFAB },
        { ElementType.TORCH, ViewConstant.ELEMENT_TORCH_VIEW_PREFAB },
        { ElementType.CALENDAR, ViewConstant.ELEMENT_CALENDAR_VIEW_PREFAB },
        { ElementType.CACTUS, ViewConstant.ELEMENT_CACTUS_VIEW_PREFAB },
        { ElementType.CACTUS_FLOWER, ViewConstant.ELEMENT_CACTUS_FLOWER_VIEW_PREFAB },
        { ElementType.GEYSER, ViewConstant.ELEMENT_GEYSER_VIEW_PREFAB },
        { ElementType.SPIDER, ViewConstant.ELEMENT_SPIDER_VIEW_PREFAB },
        { ElementType.SPIDER_PLANK, ViewConstant.ELEMENT_SPIDER_PLANK_VIEW_PREFAB },
        { ElementType.SPREADING_JELLY, ViewConstant.ELEMENT_SPREADING_GRASS_VIEW_PREFAB },
        { ElementType.JELLY_CHAIN, ViewConstant.ELEMENT_JELLY_CHAIN_VIEW_PREFAB },
        { ElementType.FRUIT_PLATE, ViewConstant.ELEMENT_FRUIT_PLATE_VIEW_PREFAB },
        { ElementType.STONE_ROCK, ViewConstant.ELEMENT_STONE_ROCK_VIEW_PREFAB },
        { ElementType.PAPER_LANTERN_LAMP, ViewConstant.ELEMENT_PAPER_LANTERN_VIEW_PREFAB },
        { ElementType.BUTTERFLY, ViewConstant.ELEMENT_BUTTERFLY_VIEW_PREFAB },
    };

    private Dictionary<ElementType, GameObject> prefabMap = new Dictionary<ElementType, GameObject>();
    private Dictionary<ElementType, Queue<ElementViewAbstract>> poolMap = new Dictionary<ElementType, Queue<ElementViewAbstract>>();

    /// <summary>
    /// A pooled view of that type when one waits, otherwise a new copy of the type's prefab, under
    /// parent. Null when the prefab is missing, as Resources.Load gives for a missing asset; the
    /// grid then makes no view for the element.
    /// </summary>
    public ElementViewAbstract getInstance(ElementType type, Transform parent)
    {
        ElementViewAbstract elementView = null;
        Queue<ElementViewAbstract> pool;
        if (poolMap.TryGetValue(type, out pool))
        {
            // Views destroyed while pooled (a scene unload) compare equal to null and are skipped.
            while (elementView == null && pool.Count > 0)
            {
                elementView = pool.Dequeue();
            }
        }

        if (elementView != null)
        {
            elementView.transform.SetParent(parent, false);
            elementView.gameObject.SetActive(true);
        }
        else
        {
            GameObject prefab = fetchPrefab(type);
            if (prefab != null)
            {
                GameObject elementGameObject = Object.Instantiate(prefab, parent);
                elementView = elementGameObject.GetComponent<ElementViewAbstract>();
            }
        }
        return elementView;
    }

    /// <summary>
    /// Takes the view back, inactive, when its type has a prefab here; false otherwise, and the
    /// caller destroys it.
    /// </summary>
    public bool returnInstance(ElementViewAbstract elementView)
    {
        if (elementView == null || fetchPrefab(elementView.ElementType) == null)
        {
            return false;
        }

        Queue<ElementViewAbstract> pool;
        if (!poolMap.TryGetValue(elementView.ElementType, out pool))
        {
            pool = new Queue<ElementViewAbstract>();
            poolMap.Add(elementView.ElementType, pool);
        }
        elementView.gameObject.SetActive(false);
        if (!pool.Contains(elementView))
        {
            pool.Enqueue(elementView);
        }
        return true;
    }

    /// <summary>
    /// Loads each type's prefab once it is found; a missing one is looked for again next time.
    /// </summary>
    private GameObject fetchPrefab(ElementType type)
    {
        GameObject prefab;
        if (!prefabMap.TryGetValue(type, out prefab) || prefab == null)
        {
            string prefabName;
            if (!prefabNames.TryGetValue(type, out prefabName))
            {
                prefabName = ViewConstant.ELEMENT_DEFAULT_VIEW_PREFAB;
            }
            prefab = Resources.Load<GameObject>(Path.Combine(ViewConstant.PREFAB_FOLDER, prefabName));
            prefabMap[type] = prefab;
        }
        return prefab;
    }
}
