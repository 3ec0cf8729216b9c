/// <summary>
/// Tells the map, birdpedia and settings views that the player's level progress changed. Every
/// SetState notifies, even when the state is the same as before.
/// </summary>
public sealed class PlayerLevelProgress : ObservationSubject
{
	public enum State
	{
		NONE,
		CHANGE
	}

	private State state;

	public PlayerLevelProgress() : base()
	{
		state = State.NONE;
	}

	public State GetState()
	{
		return state;
	}

	public void SetState(State newState)
	{
		state = newState;
		Notify();
	}
}
