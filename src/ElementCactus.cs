/*
 * A spreadable cactus whose descriptor and element data carry a flower color along with its type
 * and charge. The color is reset to NONE on construction and on each instantiation. Asking for
 * NONE through SetFlowerColor draws a random kind instead.
 */
using strange.extensions.pool.api;

public sealed class ElementCactus : ElementSpreadableAbstract {
    public const byte MAX_FLOWER_SPREADS = 3;
    public const byte WITH_FLOWER_CHARGE = 0;
    public const byte NO_FLOWER_CHARGE = 1;
    const byte MAX_CHARGE = 1;

    private ElementCactusFlower.Kind flowerColor;

	[Inject(ElementType.CACTUS)]
	public override MechanicSpreadableAbstract mechanic { get; set; }

    public ElementCactus() : base (ElementType.CACTUS, MAX_CHARGE, MAX_FLOWER_SPREADS) {
        flowerColor = ElementCactusFlower.Kind.NONE;
    }

    public override ElementDescriptor Descriptor {
        get {
            return new ElementDescriptor(Type, (int)flowerColor, GetCharge());
        }
    }

    override public void onInstantiated() {
        base.onInstantiated();

        // Resets the color so a newly instantiated cactus does not keep a previous flower color.
        flowerColor = ElementCactusFlower.Kind.NONE;
    }

    public void SetFlowerColor (ElementCactusFlower.Kind value) {
        // After this call the color is never NONE; only construction or instantiation puts NONE
        // back.
        flowerColor = (value == ElementCactusFlower.Kind.NONE) ? ElementCactusFlower.RandomKind(): value;
    }

    public ElementCactusFlower.Kind GetFlowerColor () {
        return flowerColor;
    }

    public override ElementData toElementData() {
        ElementData data = base.toElementData();
        data.color = (int)flowerColor;
        return data;
    }
}
