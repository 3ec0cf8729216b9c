/// <summary>
/// Lists the two objective kinds; BASKET is 0 and the default.
/// </summary>
public enum ObjectiveType {
    BASKET,
    PIRATE
}
