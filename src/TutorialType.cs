/// <summary>
/// Tutorial styles; NONE is first, so it is the default value.
/// </summary>
public enum TutorialType {
    NONE,
    HIGHLIGHT,
    SWIPE
}
