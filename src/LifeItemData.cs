/// <summary>
/// Plain value pair of a life amount and a gem amount.
/// </summary>
public struct LifeItemData
{
	public int amount;
	public int gemAmount;

	public LifeItemData(int amount, int gemAmount)
	{
		this.amount = amount;
		this.gemAmount = gemAmount;
	}
}
