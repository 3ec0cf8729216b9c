/*
 * Describes a gem pack by its gem amount, a price and an optional booster list that defaults to
 * null.
 */
using System.Collections.Generic;

public struct GemItemData
{
	public int amount;
	public float price;
	public List<BoosterItemData> boosters;

	public GemItemData(int amount, float price, List<BoosterItemData> boosters = null)
	{
		this.amount = amount;
		this.price = price;
		this.boosters = boosters;
	}
}
