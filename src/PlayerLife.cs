/// <summary>
/// The player's life count; observers hear of every change.
/// </summary>
public sealed class PlayerLife : ObservationSubject
{
	private int count;

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int newCount)
	{
		count = newCount;
		Notify();
	}
}
