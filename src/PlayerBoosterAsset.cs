/// <summary>
/// Reports a change of the player's stock of one booster type: observers read the type and its new
/// amount.
/// </summary>
public sealed class PlayerBoosterAsset : ObservationSubject
{
	private BoosterType boosterType = BoosterType.NONE;
	private int amount;

	public BoosterType GetBoosterType()
	{
		return boosterType;
	}

	public int GetAmount()
	{
		return amount;
	}

	public void SetAmount(BoosterType boosterType, int amount)
	{
		this.boosterType = boosterType;
		this.amount = amount;
		Notify();
	}
}
