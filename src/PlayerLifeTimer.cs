using System;

/// <summary>
/// Drives the life meter's countdown. Tick starts it (START) with the life count and the time the
/// countdown runs from; int.MaxValue as the life count means unlimited lives from that time. Stop
/// (STOP) is sent when a countdown has run out, so the player can grant the life and tick again.
/// </summary>
public sealed class PlayerLifeTimer : ObservationSubject
{
	public enum State
	{
		NONE,
		START,
		STOP
	}

	private State state;
	private int life;
	private DateTime time;

	public PlayerLifeTimer() : base()
	{
		state = State.NONE;
	}

	public State GetState()
	{
		return state;
	}

	public int GetLife()
	{
		return life;
	}

	public DateTime GetTime()
	{
		return time;
	}

	public void Tick(int life, DateTime lastTime)
	{
		this.life = life;
		this.time = lastTime;
		state = State.START;
		Notify();
	}

	public void Stop()
	{
		state = State.STOP;
		Notify();
	}
}
