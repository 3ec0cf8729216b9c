/// <summary>
/// Observable holder of the current tutorial stage, starting at NONE. Each SetState call stores the
/// new stage and then calls Notify.
/// </summary>
public sealed class TutorialSubject : ObservationSubject
{
	public enum State
	{
		NONE,
		QUEST,
		AFTER_LEVEL_1,
		AFTER_LEVEL_10,
		AFTER_HUNTER,
		AFTER_LEVEL_17,
		AFTER_BIRD_RESCUE_LEVEL,
		AFTER_COIN_POT_LEVEL
	}

	private State state;

	public TutorialSubject()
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
