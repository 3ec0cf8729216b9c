/// <summary>
/// NONE is 0, the status of a new element, and means the element is at rest. IDLE and FREE are
/// never assigned, only compared, so they name that same resting state.
/// </summary>
public enum ElementStatus
{
    NONE,
    CREATING,
    MOVING,
    CHANGING,
    PENDING,
    CLEARING,
    IDLE = NONE,
    FREE = NONE,
}
