/// <summary>
/// Names every popup kind; NONE is first, so it is the default value 0, and IPopup lets a popup
/// report its kind.
/// </summary>
public enum PopupType {
    NONE,

    GEM_SHOP,
    LIFE_SHOP,
    BOOSTER_SHOP,
    ENJOY,
    SETTINGS,
    LEVEL_DETAIL,
    BIRDPEDIA,
    BIRDPEDIA_DETAIL,
    LEVEL_COMPLETED,
    OUT_OF_MOVES,
    NO_MORE_AVAILABLE_SHUFFLES,
    QUIT_LEVEL,
    LEVEL_FAILED,
    GET_REWARD,
    PURCHASE_CONGRATS,
    PRE_BOOSTER_SHOP,
    PURCHASE_FAILED,
    DAILY_BONUS_WHEEL,
    RATE_US,
    COIN_QUEST_INFO,
    COIN_QUEST_CONGRATS,
    TURTLE_GIFT_CONGRATS,
    LEVEL_DETAIL_HARD,
    LEVEL_COMPLETED_HARD,
    COIN_CHEST_INFO,
    COIN_POT,
    ENABLE_NOTIFICATION,
    BIRD_REWARD_CONGRATS
}

/// <summary>
/// Callers can branch on Type without knowing a popup's concrete class.
/// </summary>
public interface IPopup
{
    PopupType Type { get; }
}
