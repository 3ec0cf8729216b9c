/*
 * Factory that fetches elements by element type or booster type key. It uses a pool bound under
 * that key when one is given, and otherwise asks the injection binder for an IElement. Resistible
 * elements get an initial charge, and colorable ones get either the given color or a random one
 * drawn from availableColors. Random colors come back as NONE until SetAvaialableColors has filled
 * that list.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using UnityEngine;

public sealed class ElementCreator
{
    public readonly int ELEMENT_COLORS_MAX;
    private const float VERTICA_STRIPE_BOOSTER_PROBABILITY = 0.5f;

    /// <summary>
    /// Holds no duplicates and never NONE; 6 is only the starting capacity.
    /// </summary>
    private List<ElementColor> availableColors = new List<ElementColor>(6);

    public ElementCreator()
    {
        // The enum's value count minus one. With seven values it is 6, and SetAvaialableColors
        // then tries casts of 0 through 6.
        ELEMENT_COLORS_MAX = Enum.GetValues(typeof(ElementColor)).Length - 1;
    }

    [Inject]
    public IInjectionBinder injectionBinder{ get; set; }

    [Inject(ElementType.SIMPLE)]
    public IPool elementSimplePool { get; set; }

    /// <summary>
    /// Creates the simple element.
    /// </summary>
    /// <returns>The simple element.</returns>
    /// <param name="color">Color.</param>
    public IElement createSimpleElement(ElementColor color = ElementColor.NONE)
    {
        IElement e = elementSimplePool.GetInstance() as IElement;
        EnsureElementColor(e, color);
        return e;
    }

    public ElementColor EnsureColor(ElementColor defaultColor)
    {
        // The random fallback can itself return NONE when no colors are available.
        return defaultColor != ElementColor.NONE ? defaultColor : RandomColor();
    }

    public void EnsureColor(ref ElementColor color)
    {
        color = EnsureColor(color);
    }

    public ElementColor RandomColor()
    {
        ElementColor color = ElementColor.NONE;
        int range = availableColors.Count;
        if (range > 0)
        {
            // Unity's integer Random.Range excludes its maximum, so with 4 colors the index is 0
            // to 3.
            int index = UnityEngine.Random.Range(0, range);
            color = availableColors[index];
        }
        return color;
    }

    [Inject(ElementType.JELLY)]
    public IPool elementJellyPool { get; set; }

    public IElement createJelly()
    {
        return elementJellyPool.GetInstance() as IElement;
    }

    public BoosterType randomStripeBoosterType()
    {
        BoosterType booster = BoosterType.STRIPE_HORIZONTAL;
        // Random.Range(0,1) below 0.5 gives vertical and anything else horizontal, an even split.
        if (UnityEngine.Random.Range(0.0f, 1.0f) < VERTICA_STRIPE_BOOSTER_PROBABILITY)
            booster = BoosterType.STRIPE_VERTICAL;
        return booster;
    }

    public IElement createRandomStripeBooster()
    {
        BoosterType booster = randomStripeBoosterType();
        return createBooster(booster);
    }

    public IElement createBooster(BoosterType boosterType)
    {
        return getElementInstance(boosterType);
    }

    public IElement createBush(int charge = 0)
    {
        return createResistibleElement(ElementType.BLOCKER_BUSH, charge);
    }
    
    public IElement CreateChest(int charge = 0)
    {
		return createResistibleElement(ElementType.CHEST, charge);
    }
    
    public IElement createStone(int charge = 0)
    {
        return createResistibleElement(ElementType.BLOCKER_STONE, charge);
    }

    public IElement createStoneHead()
    {
        return createResistibleElement(ElementType.BLOCKER_STONE_HEAD, 0);
    }

    public IElement createDjembeDrum()
    {
        return createResistibleElement(ElementType.BLOCKER_DJEMBE_DRUM, 0);
    }

    public IElement CreateNest(int charge = 0)
    {
        return createResistibleElement(ElementType.EGG_NEST, charge);
    }

    private IElement createResistibleElement(ElementType elementType, int charge = 0)
    {
        // The charge is applied only when the instance implements IElementResistible; otherwise
        // the element comes back unchanged.
        IElement element = getElementInstance(elementType);
        IElementResistible resistible = element as IElementResistible;
        if (resistible != null)
		    resistible.initCharge(charge);
        return element;
    }

    public IElement createCocos()
    {
        return getElementInstance(ElementType.BLOCKER_COCOS);
    }

    public IElement createCage()
    {
        return getElementInstance(ElementType.CAGE);
    }

    public IElement createSteelCage()
    {
        return getElementInstance(ElementType.STEELCAGE);
    }

    public IElement createFlowerColor()
    {
        return getElementInstance(ElementType.COLOR_FLOWER);
    }

    /// <summary>
    /// Ensures the type of the element.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="defaultColor">Default color.</param>
    public void EnsureElementColor(IElement element, ElementColor defaultColor = ElementColor.NONE)
    {
        IElementColorable colorable = element as IElementColorable;
        if (colorable != null)
            colorable.Color = EnsureColor(defaultColor);
    }

    public IPool getElementPool(object name)
    {
        return injectionBinder.GetInstance<IPool>(name);
    }

    private IElement getElementInstance(object name)
    {
        IElement element = null;
        // When the binder gives no pool for this key, the element is requested from the binder
        // directly under the same key.
        IPool pool = getElementPool(name);
        if (pool != null)
        {
            element = pool.GetInstance() as IElement;
        }
        else
        {
            element = injectionBinder.GetInstance<IElement>(name);
        }
        return element;
    }

    public List<ElementColor> GetAvaialableColors()
    {
        // Returns a copy, so callers cannot change the creator's list.
        return new List<ElementColor>(availableColors);
    }

    public void SetAvaialableColors(int[] collection)
    {
        // The list is cleared first. A null or empty array enables every enum value except NONE.
        // Repeated values are added once, so [1, 1, 3] gives two colors.
        availableColors.Clear();
        if (collection != null && collection.Length > 0)
        {
            for (int i = 0; i < collection.Length; i++)
            {
                ElementColor color = (ElementColor) collection[i];
                SetColorEnabled(color);
            }
        }
        else
        {
            for (int i = 0; i <= ELEMENT_COLORS_MAX; i++)
            {
                SetColorEnabled((ElementColor) i);
            }
        }
    }

    private void SetColorEnabled(ElementColor color, bool enable = true)
    {
        // NONE is never added or removed.
        if (color != ElementColor.NONE)
        {
            if (enable)
            {
                if (!availableColors.Contains(color))
                    availableColors.Add(color);
            }
            else
            {
                availableColors.Remove(color);
            }
        }
    }

    public IElement CreateJellyChain(int charge)
    {
        return createResistibleElement(ElementType.JELLY_CHAIN, charge);
    }

    public IElement CreateFruitPlate()
    {
        return getElementInstance(ElementType.FRUIT_PLATE);
    }

    public IElement CreateStoneRock(int charge = 0)
    {
        return createResistibleElement(ElementType.STONE_ROCK, charge);
    }
}
