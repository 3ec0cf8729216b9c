/// <summary>
/// NONE is 0, the empty value. The grid boosters follow in the numbering of the level descriptor
/// table (stripe vertical 1, stripe horizontal 2, square 3, super colour 4, diagonals 5), then the
/// hand boosters, the pre-level boosters and the geyser's boosters. Quests store it by name.
/// </summary>
public enum BoosterType
{
    NONE,
    STRIPE_VERTICAL,
    STRIPE_HORIZONTAL,
    SQUARE,
    SUPER_COLOR,
    DIAGONALS,
    FOX,
    BIRD,
    OCTOPUS,
    PRE_LEVEL_EXTRA_MOVES,
    PRE_LEVEL_STRIPE_BOMBS,
    PRE_LEVEL_SUPER_COLORS,
    TIMEBOMB_3,
    ROCKET,
}
