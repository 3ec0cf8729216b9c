/*
 * Resolves the small icon shown for a level goal. postConstruct loads every sprite under the
 * goalSprites resource folder into a map keyed by upper-cased name, and fetch picks a key from the
 * descriptor's element type. When the type has no dedicated key, or its key is absent from the
 * map, fetch falls back to the injected element sprite provider. The map must be filled before
 * fetch can return goal-specific art.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class GoalSpriteProvider {

    private const string DJEMBE_DRUM_GOAL_SPRITE = "BLOCKER_DJEMBE_DRUM";
    private const string COLOR_CHANGING_GOAL_SPRITE = "COLOR_CHANGING";
    private const string CHEST_GOAL_SPRITE = "CHEST_GEM";
    private const string TORCH_GOAL_SPRITE = "TORCH";
    private const string CACTUS_FLOWER_GOAL_SPRITE = "CACTUS_FLOWER";
    private const string SPIDER_GOAL_SPRITE = "SPIDER";
    private const string FRUIT_GOAL_SPRITE = "FRUIT";
    private const string PAPER_LANTERN = "PAPER_LANTERN";
    private const string BUTTERFLY = "BUTTERFLY";
    private const string STONE_ROCK = "STONE_ROCK";

    /// <summary>
    /// Keys are sprite names upper-cased at load time, so the upper-case constants above match
    /// assets whatever the casing of their names.
    /// </summary>
    private Dictionary<string, Sprite> spriteMap;
    
    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    public GoalSpriteProvider() {
        spriteMap = new Dictionary<string, Sprite>();
    }
    
    [PostConstruct]
    public void postConstruct() {
        Sprite[] sprites = Resources.LoadAll<Sprite>("texture/Sprites/goalSprites");

        if(sprites != null && sprites.Length > 0) {
            foreach(Sprite sprite in sprites) {
                if (sprite != null) {
                    // Upper-casing can make two assets collide, e.g. "Torch" and "TORCH"; the
                    // indexer assignment keeps whichever loads last instead of throwing as Add
                    // would.
                    string spriteName = sprite.name.ToUpper();
					spriteMap[spriteName] = sprite;
                }
            }
        }
    }

    public Sprite fetch(ElementDescriptor elementDescriptor) {
        Sprite result = null;
        switch(elementDescriptor.type) {
            case ElementType.BLOCKER_DJEMBE_DRUM:
                spriteMap.TryGetValue(DJEMBE_DRUM_GOAL_SPRITE, out result);
                break;
            case ElementType.COLOR_CHANGING:
                spriteMap.TryGetValue(COLOR_CHANGING_GOAL_SPRITE, out result);
                break;
            case ElementType.CHEST:
                spriteMap.TryGetValue(CHEST_GOAL_SPRITE, out result);
                break;
            case ElementType.TORCH:
                spriteMap.TryGetValue(TORCH_GOAL_SPRITE, out result);
                break;
            case ElementType.CACTUS_FLOWER:
                spriteMap.TryGetValue(CACTUS_FLOWER_GOAL_SPRITE, out result);
                break;
            case ElementType.SPIDER:
                spriteMap.TryGetValue(SPIDER_GOAL_SPRITE, out result);
                break;
            case ElementType.FRUIT_PLATE:
                spriteMap.TryGetValue(FRUIT_GOAL_SPRITE, out result);
                break;
            case ElementType.PAPER_LANTERN_LAMP:
                spriteMap.TryGetValue(PAPER_LANTERN, out result);
                break;
            case ElementType.BUTTERFLY:
                spriteMap.TryGetValue(BUTTERFLY, out result);
                break;
            case ElementType.STONE_ROCK: 
                spriteMap.TryGetValue(STONE_ROCK, out result);
                break;
        }

        // Reached for types with no case above (e.g. KAKAPO) and for listed types whose sprite was
        // not loaded, since TryGetValue leaves result null on a miss.
        if(result == null) {
            result = elementSpriteProvider.fetch(elementDescriptor);
        }

        return result;
    }
}
