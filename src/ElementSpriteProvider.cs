/*
 * Builds a lookup from element type, color and charge to sprites once, after injection, and serves
 * it through fetch. postConstruct first loads every sprite in the listed folders into a name map.
 * It then walks each ElementType bound to an IElement class and registers sprites by naming
 * pattern: per color for colorable classes, per charge 0 to 5 for resistible ones, or one plain
 * sprite otherwise. The name map is cleared afterwards, so fetch reads only the keyed map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using strange.extensions.injector.api;
using UnityEngine;
using Array = System.Array;
using Enum = System.Enum;

public sealed class ElementSpriteProvider
{
    /// <summary>
    /// Folders bulk-loaded by LoadResourceSprites. Their sprites are matched by name before single
    /// Resources.Load calls are tried.
    /// </summary>
    private readonly string[] SpritePathSet =
    {
        "texture/Sprites/elementSprites",
        "texture/Sprites/elementSprites2",
        "texture/Sprites/gameAuxSprites",
    };

    [Inject] public IInjectionBinder injectionBinder { get; set; }

    /// <summary>
    /// Names from Enum.GetNames. In postConstruct, index i is used as the name of (ElementType)i.
    /// </summary>
    private Array elementTypes;
    private readonly int typesCount;

    private Array elementColors;
    private readonly int colorCount;

    /// <summary>
    /// Keyed by getSpriteKey, filled in postConstruct and read by fetch.
    /// </summary>
    private Dictionary<int, Sprite> spriteMap;
    /// <summary>
    /// Upper-cased sprite names from the bulk folders. It is emptied at the end of postConstruct.
    /// </summary>
    private Dictionary<string, Sprite> resourceSpriteMap;

    public ElementSpriteProvider()
    {
        elementTypes = Enum.GetNames(typeof(ElementType));
        typesCount = elementTypes.Length;

        elementColors = Enum.GetNames(typeof(ElementColor));
        colorCount = elementColors.Length;

        spriteMap = new Dictionary<int, Sprite>();
        resourceSpriteMap = new Dictionary<string, Sprite>();
    }

    [PostConstruct]
    public void postConstruct()
    {
        LoadResourceSprites();
        // Casting the index to ElementType relies on the enum values running 0 to count-1 in the
        // same order as the names.
        for (int i = 0; i < typesCount; i++)
        {
            var elementType = (ElementType)i;
            var binding = injectionBinder.GetBinding(typeof(IElement), elementType);
            // Types with no IElement binding, or whose binding is not a Type, get no sprite.
            if (binding != null && binding.value is Type)
            {
                var stType = binding.value as Type;
                var stName = (string)elementTypes.GetValue(i);

                var isColorable = loadColorableElementSprites(stType, stName, elementType);
                if (!isColorable)
                {
                    var isResistible = loadResistibleElementSprites(stType, stName, elementType);
                    if (!isResistible)
                    {
                        var spriteKey = getSpriteKey(elementType);
                        loadSprite(spriteKey, stName);
                    }
                }
            }
        }

        // Clearing drops the bulk map once every type is keyed. Sprites that were not picked up
        // are no longer held here.
        resourceSpriteMap.Clear();
    }

    private bool loadColorableElementSprites(Type elementClass, string name, ElementType elementType)
    {
        var colorable = typeof(IElementColorable).IsAssignableFrom(elementClass);
        if (colorable)
        {
            for (int i = 0; i < colorCount; i++)
            {
                var elementColor = (ElementColor)i;
                // Color NONE keeps the bare name, while other colors add a suffix such as
                // name_RED. Each colored name may then expand into charge variants.
                var coloredName = elementColor == ElementColor.NONE ? name : $"{name}_{elementColors.GetValue(i)}";

                var isResistible = loadResistibleElementSprites(elementClass, coloredName, elementType, elementColor);
                if (!isResistible)
                {
                    var spriteKey = getSpriteKey(elementType, elementColor);
                    loadSprite(spriteKey, coloredName);
                }
            }
        }

        return colorable;
    }

    /// <summary>
    /// Tries charges 0 to 5 under the names name_0 to name_5. Returns true when at least one
    /// loaded, and false for non-resistible classes, which lets the caller fall back to a plain
    /// sprite.
    /// </summary>
    private bool loadResistibleElementSprites(Type elementClass, string name, ElementType elementType,
        ElementColor elementColor = ElementColor.NONE)
    {
        bool ret = false;
        if (typeof(IElementResistible).IsAssignableFrom(elementClass))
        {
            for (int i = 0; i < 6; i++)
            {
                var resistibleName = $"{name}_{i}";
                var spriteKey = getSpriteKey(elementType, elementColor, i);
                var isLoaded = loadSprite(spriteKey, resistibleName);
                ret = ret || isLoaded;
            }
        }

        return ret;
    }

    private bool loadSprite(int spriteKey, string spriteName)
    {
        Sprite sprite = null;
        // A key that already holds a sprite is kept. Otherwise the bulk name map is checked first,
        // and only then Resources.Load under texture/Sprites.
        if (!spriteMap.TryGetValue(spriteKey, out sprite) || sprite == null)
        {
            // Bulk map keys are upper-cased, so only an upper-case spriteName can match there.
            if (!resourceSpriteMap.TryGetValue(spriteName, out sprite) || sprite == null)
            {
                var spriteAssetPath = Path.Combine("texture/Sprites", spriteName);
                sprite = Resources.Load<Sprite>(spriteAssetPath);
            }

            if (sprite != null)
            {
                spriteMap.Add(spriteKey, sprite);
            }
        }

        // True when the key now has a sprite, whether it was found in this call or earlier.
        return sprite != null;
    }

    private void LoadResourceSprites()
    {
        foreach (var spritePath in SpritePathSet)
        {
            var sprites = Resources.LoadAll<Sprite>(spritePath);
            if (sprites != null && sprites.Length > 0)
            {
                foreach (var sprite in sprites)
                {
                    if (sprite != null)
                    {
                        // On a duplicate name, a sprite from a later folder overwrites the earlier
                        // one.
                        var name = sprite.name.ToUpper();
                        resourceSpriteMap[name] = sprite;
                    }
                }
            }
        }
    }

    public Sprite fetch(ElementData elementData)
    {
        return fetch(elementData.type, (ElementColor)elementData.color, elementData.charge);
    }

    public Sprite fetch(ElementDescriptor elementDescriptor)
    {
        return fetch(elementDescriptor.type, (ElementColor)elementDescriptor.color, elementDescriptor.charge);
    }

    /// <summary>
    /// Packs the three values into one int: (type * typesCount + color) * colorCount + charge. For
    /// example, if typesCount were 40 and colorCount 8, type 2, color 1 and charge 3 give (80 + 1)
    /// * 8 + 3 = 651. CHARGING_CRYSTAL always uses charge 0, so all its charges share one sprite.
    /// </summary>
    public int getSpriteKey(ElementType elementType, ElementColor color = ElementColor.NONE, int charge = 0)
    {
        if (elementType == ElementType.CHARGING_CRYSTAL)
            charge = 0;

        var type = (int)elementType;
        return (type * typesCount + (int)color) * colorCount + charge;
    }

    /// <summary>
    /// Returns null when no sprite was registered for the key.
    /// </summary>
    public Sprite fetch(ElementType elementType, ElementColor color, int charge = 0)
    {
        Sprite sprite = null;
        var spriteKey = getSpriteKey(elementType, color, charge);
        spriteMap.TryGetValue(spriteKey, out sprite);
        return sprite;
    }
}
