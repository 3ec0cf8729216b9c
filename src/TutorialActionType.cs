/// <summary>
/// Lists kinds of tutorial action, from taps and swaps to notifications.
/// </summary>
public enum TutorialActionType {
    TAP_ELEMENT,
    TAP_BOOSTER,
    SWAP_ELEMENT,
    TAP_SCREEN,
    TAP_OR_SWAP_ELEMENT,
    NOTIFICATION
}
