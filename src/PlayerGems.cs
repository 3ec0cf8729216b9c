/// <summary>
/// The player's gem count for the gem views. Every SetAmount notifies; with animate the count before
/// the change is kept as the previous amount (so a gain can be counted up), without it both are the new
/// count.
/// </summary>
public sealed class PlayerGems : ObservationSubject
{
	private int amount;
	private int previousAmount;

	public int GetAmount()
	{
		return amount;
	}

	public int GetPreviousAmount()
	{
		return previousAmount;
	}

	public void SetAmount(int newAmount, bool animate)
	{
		previousAmount = animate ? amount : newAmount;
		amount = newAmount;
		Notify();
	}
}
