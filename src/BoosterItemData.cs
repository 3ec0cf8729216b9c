/// <summary>
/// Value pairing a booster type with an amount, which defaults to one, and a gem amount, which
/// defaults to zero.
/// </summary>
public struct BoosterItemData
{
	public BoosterType boosterType;
	public int boosterAmount;
	public int gemAmount;

	public BoosterItemData(BoosterType boosterType, int boosterAmount = 1, int gemAmount = 0)
	{
		this.boosterType = boosterType;
		this.boosterAmount = boosterAmount;
		this.gemAmount = gemAmount;
	}
}
