/*
 * Loads cell sprites once after construction and serves them by cell type or by name, returning
 * null for anything not found. Type lookups match sprites named CELL_ followed by the enum name.
 * Name lookups cover only element_shadow and watercover_bottom_2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CellSpriteProvider
{
    private Array cellTypes = Enum.GetValues(typeof(CellType));
    private CellSpriteMap spriteMap = new CellSpriteMap();
    private Dictionary<string, Sprite> stringSpriteMap = new Dictionary<string, Sprite>();

    [PostConstruct]
    public void postConstruct()
    {
        // For each enum value, such as TRACK, the loaded sprites are scanned for one named
        // CELL_TRACK.
        foreach (CellType cellType in cellTypes)
        {
            string cellTypeName = Enum.GetName(typeof(CellType), cellType);
            Sprite[] sprites = Resources.LoadAll<Sprite>("texture/Sprites/elementSprites");
            foreach (Sprite sprite in sprites)
            {
                if (sprite != null)
                {
                    string spriteName = "CELL" + "_" + cellTypeName;
                    // The first sprite with a matching name wins; later sprites with the same name
                    // are skipped instead of making Add throw.
                    if (sprite.name == spriteName && !spriteMap.ContainsKey(cellType))
                    {
                        spriteMap.Add(cellType, sprite);
                    }
                    if (sprite.name == "element_shadow" || sprite.name == "watercover_bottom_2")
                    {
                        // These two sprites are met once per enum value, so the ContainsKey check
                        // stops Add from throwing on the repeats.
                        if (!stringSpriteMap.ContainsKey(sprite.name))
                        {
                            stringSpriteMap.Add(sprite.name, sprite);
                        }
                    }
                }
            }
        }
    }

    public Sprite fetch(CellData cellData)
    {
        return fetch(cellData.type);
    }

    public Sprite fetch(CellType cellType)
    {
        Sprite sprite = null;
        spriteMap.TryGetValue(cellType, out sprite);
        return sprite;
    }

    public Sprite fetch(string strSprite)
    {
        Sprite sprite = null;
        stringSpriteMap.TryGetValue(strSprite, out sprite);
        return sprite;
    }

    /// <summary>
    /// A named Dictionary subclass with no members of its own.
    /// </summary>
    private class CellSpriteMap : Dictionary<CellType, Sprite>
    {
    }
}
