/// <summary>
/// Observable state of one hand-booster use: the booster type, its target cell and a
/// NONE/ENTER/EXIT state, where every state change notifies the attached observers.
/// </summary>
public class HandBoosterSubject : ObservationSubject
{
    private State state;
    private BoosterType boosterType;
    private CellRC targetCell;

    public HandBoosterSubject()
    {
        state = State.NONE;
        boosterType = BoosterType.NONE;
        targetCell = CellRC.Undefined;
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        state = newState;
        // Notifies on every call, even when the state is unchanged.
        Notify();
    }

    public BoosterType GetBoosterType()
    {
        return boosterType;
    }

    public void SetBoosterType(BoosterType boosterType, CellRC targetCell)
    {
        this.boosterType = boosterType;
        this.targetCell = targetCell;
        // Type and cell are stored before ENTER notifies, so observers read the new values.
        SetState(State.ENTER);
    }

    public CellRC GetTargetCell()
    {
        return targetCell;
    }

    public enum State
    {
        NONE = 0,
        ENTER = 1,
        EXIT = 2,
    }
}
